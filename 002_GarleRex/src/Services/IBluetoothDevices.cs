/*
 * Abstracts Bluetooth device handling: two sequences expose discovered and known device metadata,
 * and events report connection, lost connection, addition, discovery and device actions.
 * Asynchronous methods start or stop scanning and a background thread and connect or disconnect a
 * single device, each reporting an IBluetoothTaskResult.
 */
using System;
using System.Collections.Generic;
using Plugin.Abstractions.Model;
using System.Threading.Tasks;
using Tsunami.Essentials.Xamarin.Events;
using Tsunami.Essentials.Xamarin.Models;

namespace GarleRex.Services
{
    public interface IBluetoothDevices
    {
        IEnumerable<BluetoothDeviceMetadata> DiscoveredDevices { get; }
        IEnumerable<BluetoothDeviceMetadata> KnownDevices { get; }

        event EventHandler<BluetoothEventArgs> DeviceConnected;
        event EventHandler<ActionEventArgs> ActionDiscovered;
        event EventHandler<BluetoothEventArgs> DeviceAdded;
        event EventHandler<BluetoothEventArgs> DeviceConnectionLost;
        event EventHandler<BluetoothEventArgs> DeviceDiscovered;

        Task<IBluetoothTaskResult> ConnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata);
        Task<IBluetoothTaskResult> DisconnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata);
        Task<IBluetoothTaskResult> StopScanningAsync();
        Task<IBluetoothTaskResult> StopBackgroundThreadAsync();
        Task<IBluetoothTaskResult> StartScanningAsync();
        Task<IBluetoothTaskResult> StartBackgroundThreadAsync();
    }
}
