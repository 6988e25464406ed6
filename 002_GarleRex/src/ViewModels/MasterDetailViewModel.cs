using GarleRex.Constants;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Lives as long as the main area does and handles the app-wide messages: a logout returns
    /// to the login page.
    /// </summary>
    public class MasterDetailViewModel : ViewModelBase
    {
        public MasterDetailViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            // LogoutAsync disposes the main page before it sends the message, so this
            // subscription ends in its own handler rather than in DisposeAsync.
            MessagingCenter.Subscribe<IAuthenticationService>(this, MessagingConstants.UserLogout, async (sender) =>
            {
                MessagingCenter.Unsubscribe<IAuthenticationService>(this, MessagingConstants.UserLogout);
                await _navigationService.NavigateToAsync<LoginViewModel>();
            });
        }
    }
}
