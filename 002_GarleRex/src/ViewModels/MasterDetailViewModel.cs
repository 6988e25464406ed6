using GarleRex.Constants;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Lives as long as the main area does and handles the app-wide messages: a logout returns
    /// to the login page, a press of the Bluetooth button opens the help request.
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
            // The button's messages come from the Bluetooth thread.
            MessagingCenter.Subscribe<IBluetoothService>(this, MessagingConstants.BluetoothClick, (sender) => OpenRequestHelp());
            MessagingCenter.Subscribe<IBluetoothService>(this, MessagingConstants.BluetoothLongPressed, (sender) => OpenRequestHelp());
        }

        private void OpenRequestHelp() =>
            Device.BeginInvokeOnMainThread(async () => await _navigationService.NavigateToAsync<RequestHelpViewModel>());

        public override async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            MessagingCenter.Unsubscribe<IBluetoothService>(this, MessagingConstants.BluetoothClick);
            MessagingCenter.Unsubscribe<IBluetoothService>(this, MessagingConstants.BluetoothLongPressed);
            await base.DisposeAsync();
        }
    }
}
