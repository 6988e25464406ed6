/*
 * Gives the help screen its localized title and one command that opens the help page through the
 * shared AboutViewModel.OpenPageAsync, keyed by "HelpUrl".
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Opens the help page.
    /// </summary>
    public class HelpViewModel : ViewModelBase
    {
        #region Constructor

        public HelpViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.HelpTitle;
        }
        #endregion Constructor

        #region Public properties

        /// <summary>
        /// A new Command is created on each read of the property; it holds no state, so the binding
        /// may read it any number of times.
        /// </summary>
        public ICommand OpenHelpCommand => new Command(async () => await AboutViewModel.OpenPageAsync("HelpUrl"));
        #endregion Public properties
    }
}
