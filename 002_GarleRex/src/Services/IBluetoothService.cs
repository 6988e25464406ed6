/*
 * Contract for Bluetooth handling: two observable device lists, scanning, connecting or
 * disconnecting one device or all added devices, and a background task that can be started and
 * stopped.
 */
using GarleRex.Models;
using Tsunami.Essentials.Xamarin.Models;
using Plugin.Abstractions.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;


namespace GarleRex.Services
{
    public interface IBluetoothService
    {
        /// <summary>
        /// Both lists are get-only, so callers change their contents, which raises
        /// collection-change events, instead of replacing them.
        /// </summary>
        ObservableCollection<BluetoothDeviceMetadata> AddedDevices { get; }
        ObservableCollection<BluetoothDeviceMetadata> DiscoveredDevices { get; }

        Task StartScanningAsync();
        Task StopScanningAsync();

        Task<IBluetoothTaskResult> ConnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata);

        Task<IBluetoothTaskResult> DisconnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata);

        Task StartBackgroundThreadAsync();

        Task StopBackgroundThreadAsync();

        Task DisconnectFromAddedDevicesAsync();

        Task ConnectToAddedDevicesAsync();
    }
}
