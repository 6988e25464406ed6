/*
 * Shows one Bluetooth device, given as navigation data, and connects to it or forgets it.
 * InitializeAsync stores the metadata once. ConnectCommand and ForgetThisDeviceCommand each check
 * IsBusy and the metadata, call IBluetoothService, then update the shared metadata or the
 * service's discovered list. DeviceConnected and BatteryLevel are worked out from the metadata,
 * and the metadata raises no change events of its own. RaiseDeviceChanged therefore has to be
 * called after every change so that all three bindings read again.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Plugin.Abstractions.Model;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// One Bluetooth button: its state and battery, connect (which pairs it) and forget.
    /// </summary>
    public class BluetoothDeviceViewModel : ViewModelBase
    {
        #region Private members
        private readonly IBluetoothService _bluetoothService;
        /// <summary>
        /// Null until InitializeAsync gets a BluetoothDeviceMetadata, and while it is null both
        /// commands do nothing.
        /// </summary>
        private BluetoothDeviceMetadata _bluetoothDeviceMetadata;
        private bool _initialized;
        #endregion Private members

        #region Constructor

        public BluetoothDeviceViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IBluetoothService bluetoothService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuBluetooth;
            _bluetoothService = bluetoothService;
        }
        #endregion Constructor

        #region Public properties

        public BluetoothDeviceMetadata BluetoothDeviceMetadata
        {
            get => _bluetoothDeviceMetadata;
            set => SetProperty(ref _bluetoothDeviceMetadata, value);
        }

        /// <summary>
        /// With no metadata this reads false.
        /// </summary>
        public bool DeviceConnected => BluetoothDeviceMetadata?.ConnectionStatus == true;

        /// <summary>
        /// With no metadata this reads 0.
        /// </summary>
        public int BatteryLevel => BluetoothDeviceMetadata?.BatteryLevel ?? 0;

        public ICommand ConnectCommand => new Command(OnConnect);

        public ICommand ForgetThisDeviceCommand => new Command(OnForgetThisDevice);
        #endregion Public properties

        #region Command Methods

        private async void OnConnect()
        {
            // IsBusy stops a second tap from starting another connect while one is still running.
            if (IsBusy || BluetoothDeviceMetadata == null)
                return;

            IsBusy = true;
            var result = await _bluetoothService.ConnectBLDeviceAsync(BluetoothDeviceMetadata);
            // A paired button is listed with the known devices only.
            if (!result.HasError)
                _bluetoothService.DiscoveredDevices.Remove(BluetoothDeviceMetadata);
            // IsBusy is cleared and the bindings are refreshed before any error dialog, so the
            // page shows the current state behind the dialog.
            IsBusy = false;
            RaiseDeviceChanged();

            if (result.HasError)
                await DialogService.ShowDialogAsync(AppResources.ErrorConnectingDevice);
        }

        private async void OnForgetThisDevice()
        {
            if (IsBusy || BluetoothDeviceMetadata == null)
                return;

            // Declining the dialog leaves the device and IsBusy unchanged.
            if (!await DialogService.ConfirmAsync(AppResources.ButtonForgetDevice + "?", "", AppResources.ButtonOK, AppResources.ButtonCancel))
                return;

            IsBusy = true;
            var result = await _bluetoothService.DisconnectBLDeviceAsync(BluetoothDeviceMetadata);
            // The app keeps the connection status; a forgotten device is no longer connected.
            if (!result.HasError)
                BluetoothDeviceMetadata.ConnectionStatus = false;
            IsBusy = false;
            RaiseDeviceChanged();

            // Success returns to the device list, while a failure keeps this page open with an
            // error.
            if (result.HasError)
                await DialogService.ShowDialogAsync(AppResources.ErrorForgettingDevice);
            else
                await _navigationService.NavigateBackAsync();
        }
        #endregion Command Methods

        #region Private methods

        /// <summary>
        /// The metadata raises no change events, so its bindings are read again.
        /// </summary>
        private void RaiseDeviceChanged()
        {
            OnPropertyChanged(nameof(BluetoothDeviceMetadata));
            OnPropertyChanged(nameof(DeviceConnected));
            OnPropertyChanged(nameof(BatteryLevel));
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task InitializeAsync(object data)
        {
            // The rest of the method runs as a continuation, so the caller gets control back
            // before the metadata is set.
            await Task.Yield();

            if (_initialized)
                return;
            _initialized = true;

            // Data of any other type leaves the metadata null and the commands inactive.
            if (data is BluetoothDeviceMetadata device)
            {
                BluetoothDeviceMetadata = device;
                RaiseDeviceChanged();
            }
        }
        #endregion Lifecycle Events
    }
}
