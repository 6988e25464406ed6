/*
 * Opens a mail draft to the feedback address with the app's name and version as the subject, or
 * opens the contact page through AboutViewModel.OpenPageAsync.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Writes to the feedback address shown on the page, or opens the contact page.
    /// </summary>
    public class ContactViewModel : ViewModelBase
    {
        /// <summary>
        /// The address ContactView.xaml shows.
        /// </summary>
        private const string FeedbackEmail = "feedback@contact.example";

        #region Constructor

        public ContactViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuContact;
        }
        #endregion Constructor

        #region Public properties

        public ICommand EmailCommand => new Command(OnEmail);

        public ICommand OpenContactCommand => new Command(async () => await AboutViewModel.OpenPageAsync("ContactUrl"));
        #endregion Public properties

        #region Command Methods

        private async void OnEmail()
        {
            try
            {
                // The subject is built from AppInfo.Name and AppInfo.VersionString, so feedback
                // shows which build sent it; the body is left empty.
                await Email.ComposeAsync($"{AppInfo.Name} {AppInfo.VersionString}", string.Empty, FeedbackEmail);
            }
            catch (Exception ex)
            {
                // Errors such as a device without mail support are only logged; the user sees no
                // dialog.
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(ContactViewModel) },
                    { "Type", nameof(OnEmail) },
                    { "Message", $"Error composing an email. {ex.Message}" } });
            }
        }
        #endregion Command Methods
    }
}
