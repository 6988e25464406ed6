/*
 * Shows the app's name and version, read once from the device, and opens three web pages. Each
 * command passes a settings key to OpenPageAsync, which reads that key's address from the app
 * settings and opens it in the browser. Because OpenPageAsync is static, other screens can call it
 * without an instance. Any failure there is reported to App Center Crashes and never reaches the
 * user or the caller.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The app's name and version, with links to the about, privacy and terms pages.
    /// </summary>
    public class AboutViewModel : ViewModelBase
    {
        #region Constructor

        public AboutViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuAbout;
            // Name and version are read once here, and the getter-only properties keep those
            // values for the life of the view model.
            AppName = AppInfo.Name;
            VersionNumber = AppInfo.VersionString;
        }
        #endregion Constructor

        #region Public properties

        public string AppName { get; }

        public string VersionNumber { get; }

        /// <summary>
        /// Each read of a command property builds a new Command, and each one only passes its own
        /// settings key.
        /// </summary>
        public ICommand OpenAboutCommand => new Command(async () => await OpenPageAsync("AboutUrl"));

        public ICommand OpenPrivacyCommand => new Command(async () => await OpenPageAsync("PrivacyPolicyUrl"));

        public ICommand OpenTermsOfUseCommand => new Command(async () => await OpenPageAsync("TermsOfUseUrl"));
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Opens in the browser the page whose address App.config holds under the key, so the
        /// contact and help screens can reuse it.
        /// </summary>
        public static async Task OpenPageAsync(string urlSettingKey)
        {
            try
            {
                // Both reading the setting and opening the browser sit inside the try, so a
                // failure in either one ends up in the catch below.
                await Browser.OpenAsync(PCLAppConfig.ConfigurationManager.AppSettings[urlSettingKey]);
            }
            catch (Exception ex)
            {
                // The error is only logged, and the method still ends normally, so a tap that
                // opens nothing shows no message.
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(AboutViewModel) },
                    { "Type", nameof(OpenPageAsync) },
                    { "Message", $"Error opening {urlSettingKey}. {ex.Message}" } });
            }
        }
        #endregion Public methods
    }
}
