/*
 * Lists Bluetooth devices and starts scanning for more. Both lists come straight from
 * IBluetoothService's collections, so they change as the service updates them, without this view
 * model doing anything. ScanCommand and RefreshCommand both start a scan. A tap opens
 * BluetoothDeviceViewModel with the tapped device as its data. DisposeAsync stops scanning once
 * the page is gone.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Plugin.Abstractions.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The Bluetooth buttons paired with this phone and those a scan found; a tap opens one.
    /// </summary>
    public class BluetoothDevicesViewModel : ViewModelBase
    {
        #region Private members
        private readonly IBluetoothService _bluetoothService;
        #endregion Private members

        #region Constructor

        public BluetoothDevicesViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IBluetoothService bluetoothService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuBluetooth;
            _bluetoothService = bluetoothService;
        }
        #endregion Constructor

        #region Public properties

        /// <summary>
        /// The service keeps both lists up to date on the main thread.
        /// </summary>
        public ObservableCollection<BluetoothDeviceMetadata> KnownDevices => _bluetoothService.AddedDevices;

        public ObservableCollection<BluetoothDeviceMetadata> DiscoveredDevices => _bluetoothService.DiscoveredDevices;

        public ICommand ScanCommand => new Command(OnScan);

        /// <summary>
        /// Pull-to-refresh runs the same scan as ScanCommand.
        /// </summary>
        public ICommand RefreshCommand => new Command(OnScan);

        public ICommand DeviceTappedCommand => new Command<ItemTappedEventArgs>(OnDeviceTapped);
        #endregion Public properties

        #region Command Methods

        private async void OnScan()
        {
            await _bluetoothService.StartScanningAsync();
            // The spinner is cleared as soon as StartScanningAsync returns.
            IsRefreshing = false;
        }

        private async void OnDeviceTapped(ItemTappedEventArgs args)
        {
            // Null args or an item that is not device metadata are ignored.
            if (args?.Item is BluetoothDeviceMetadata device)
                await _navigationService.NavigateToAsync<BluetoothDeviceViewModel>(device);
        }
        #endregion Command Methods

        #region Lifecycle Events

        public override async Task DisposeAsync()
        {
            // The guard makes base disposal and StopScanningAsync run only once.
            if (WasDisposed)
                return;

            await base.DisposeAsync();

            // Scanning runs only while this page is open.
            await _bluetoothService.StopScanningAsync();
        }
        #endregion Lifecycle Events
    }
}
