using GarleRex.Services;
using GarleRex.ViewModels.Base;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Binding context of the main tabs; each tab's root page has its own view model.
    /// </summary>
    public class TabbedViewModel : ViewModelBase
    {
        public TabbedViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
        }
    }
}
