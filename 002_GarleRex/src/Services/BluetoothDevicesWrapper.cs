/*
 * Exposes the static BluetoothDevices API through the IBluetoothDevices instance interface, so
 * callers can depend on an injectable object. The constructor subscribes a private handler to each
 * of five static events, and each handler re-raises the matching instance event with the original
 * sender and arguments. Properties and task methods forward straight to the static members and
 * return their values unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Plugin.Abstractions.Model;

using Tsunami.Essentials.Xamarin;
using Tsunami.Essentials.Xamarin.Events;
using Tsunami.Essentials.Xamarin.Models;

using Xamarin.Forms;

namespace GarleRex.Services
{
    /// <summary>
    /// Excluded from code coverage measurement; the class holds only forwarding code.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class BluetoothDevicesWrapper : IBluetoothDevices
    {
        /// <summary>
        /// The static events keep references to these handlers, and nothing in this class removes
        /// them. Each instance therefore stays reachable and keeps relaying for as long as the
        /// static source lives.
        /// </summary>
        public BluetoothDevicesWrapper()
        {
            BluetoothDevices.DeviceConnected += DevicesBluetooth_DeviceConnected;
            BluetoothDevices.ActionDiscovered += DevicesBluetooth_ActionDiscoveredAsync;
            BluetoothDevices.DeviceAdded += DevicesBluetooth_DeviceAdded;
            BluetoothDevices.DeviceConnectionLost += DevicesBluetooth_DeviceConnectionLost;
            BluetoothDevices.DeviceDiscovered += DevicesBluetooth_DeviceDiscovered;
        }

        #region EVENTS

        public event EventHandler<BluetoothEventArgs> DeviceConnected;
        public event EventHandler<ActionEventArgs> ActionDiscovered;
        public event EventHandler<BluetoothEventArgs> DeviceAdded;
        public event EventHandler<BluetoothEventArgs> DeviceConnectionLost;
        public event EventHandler<BluetoothEventArgs> DeviceDiscovered;

        /// <summary>
        /// The null-conditional invoke drops the event when no one has subscribed to the instance
        /// event. Handlers run on whichever thread raised the static event.
        /// </summary>
        void DevicesBluetooth_DeviceConnected(object sender, BluetoothEventArgs args)
        {
            DeviceConnected?.Invoke(sender, args);
        }

        void DevicesBluetooth_ActionDiscoveredAsync(object sender, ActionEventArgs args)
        {
            ActionDiscovered?.Invoke(sender, args);
        }

        void DevicesBluetooth_DeviceAdded(object sender, BluetoothEventArgs args)
        {
            DeviceAdded?.Invoke(sender, args);
        }

        void DevicesBluetooth_DeviceConnectionLost(object sender, BluetoothEventArgs args)
        {
            DeviceConnectionLost?.Invoke(sender, args);
        }

        void DevicesBluetooth_DeviceDiscovered(object sender, BluetoothEventArgs args)
        {
            DeviceDiscovered?.Invoke(sender, args);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Both collections are read from the static class on every access, so callers see its
        /// current contents.
        /// </summary>
        public IEnumerable<BluetoothDeviceMetadata> DiscoveredDevices => BluetoothDevices.DiscoveredDevices;

        public IEnumerable<BluetoothDeviceMetadata> KnownDevices => BluetoothDevices.KnownDevices;

        /// <summary>
        /// The static task is returned as is, so awaiting callers get the static method's result or
        /// exception directly.
        /// </summary>
        public Task<IBluetoothTaskResult> ConnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata) => BluetoothDevices.ConnectBLDeviceAsync(deviceMetadata);
        public Task<IBluetoothTaskResult> DisconnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata) => BluetoothDevices.DisconnectBLDeviceAsync(deviceMetadata);

        public Task<IBluetoothTaskResult> StartBackgroundThreadAsync() => BluetoothDevices.StartBackgroundThreadAsync();
        public Task<IBluetoothTaskResult> StartScanningAsync() => BluetoothDevices.StartScanningAsync();
        public Task<IBluetoothTaskResult> StopBackgroundThreadAsync() => BluetoothDevices.StopBackgroundThreadAsync();
        public Task<IBluetoothTaskResult> StopScanningAsync() => BluetoothDevices.StopScanningAsync();

        #endregion
    }
}
