using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Resources;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using Plugin.Abstractions.Model;
using Tsunami.Essentials.Xamarin.Enums;
using Tsunami.Essentials.Xamarin.Events;
using Tsunami.Essentials.Xamarin.Models;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace GarleRex.Services
{
    /// <summary>
    /// Define a service to access and control the 'IBluetoothDevices' plugin
    /// </summary>
    public class BluetoothService : IBluetoothService
    {
        private const string _category = "Category";
        private const string _type = "Type";
        private const string _message = "Message";

        private readonly IDialogService _dialogService;
        private readonly IBluetoothDevices _bluetoothDevices;
        private readonly IMainThread _mainThread;
        private readonly ObservableCollection<BluetoothDeviceMetadata> _connectedDevices;

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothService"/> class.
        /// </summary>
        /// <param name="dialogService">Dialog service</param>
        /// <param name="bluetoothDevices">IBluetoothDevices plugin</param>
        /// <param name="mainThread">The main thread (UI thread) who invoke some code from a background thread</param>
        public BluetoothService(IDialogService dialogService, IBluetoothDevices bluetoothDevices, IMainThread mainThread)
        {
            _dialogService = dialogService;
            _bluetoothDevices = bluetoothDevices ?? throw new ArgumentNullException(nameof(bluetoothDevices));
            _mainThread = mainThread ?? throw new ArgumentNullException(nameof(mainThread));

            // Subscribed before the try so help-request endings are still handled if the plugin
            // setup below throws.
            MessagingCenter.Subscribe<ViewModelBase>(this, "HelpRequestEnded", async (view) =>
            {
                await ProcessHelpRequestEndedAsync();
            });

            // Any failure here is only reported, so the collections and the handler wiring after
            // the failing step stay unset; other members then assume non-null collections.
            try
            {
                // The plugin's lists are copied into new collections, so the service and the
                // plugin each hold their own list; later changes reach these copies only through
                // the event handlers below.
                AddedDevices = new ObservableCollection<BluetoothDeviceMetadata>(_bluetoothDevices.KnownDevices);
                DiscoveredDevices = new ObservableCollection<BluetoothDeviceMetadata>(_bluetoothDevices.DiscoveredDevices);

                // Connected devices are a subset of the added ones and share the same instances,
                // which is why the lookups elsewhere can match by Id and then flip
                // ConnectionStatus on the shared object.
                _connectedDevices = new ObservableCollection<BluetoothDeviceMetadata>(AddedDevices.Where(c => c.ConnectionStatus));

                _bluetoothDevices.DeviceConnected += DevicesBluetooth_DeviceConnectedAsync;
                _bluetoothDevices.ActionDiscovered += DevicesBluetooth_ActionDiscoveredAsync;
                _bluetoothDevices.DeviceAdded += DevicesBluetooth_DeviceAdded;
                _bluetoothDevices.DeviceConnectionLost += DevicesBluetooth_DeviceConnectionLostAsync;
                _bluetoothDevices.DeviceDiscovered += DevicesBluetooth_DeviceDiscovered;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, $"{nameof(BluetoothService)} Constructor" }, { _message, $@"Error initializing '{nameof(BluetoothService)}'. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Gets the collection of added (paired) devices
        /// </summary>
        public ObservableCollection<BluetoothDeviceMetadata> AddedDevices { get; }

        /// <summary>
        /// Gets the collection of discovered (scanned) devices
        /// </summary>
        public ObservableCollection<BluetoothDeviceMetadata> DiscoveredDevices { get; }

        /// <summary>
        /// Invoke the device sound and vibrating alert when the last help request process is done
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        private async Task ProcessHelpRequestEndedAsync()
        {
            // Plays the end-of-request sound on each connected VALRT device in turn; other device
            // types are skipped.
            // Iterates over a snapshot because connect and loss events change the list while the
            // sounds are awaited.
            foreach (var item in _connectedDevices.ToList())
            {
                if (item.BluetoothDevice is VALRT deviceValrt)
                {
                    await deviceValrt.SoundButtonAlertAsync(AlertBehaviour.SoundEnd);
                }
            }
        }

        /// <summary>
        /// Properly clear resources when device is lost
        /// </summary>
        /// <param name="device">Lost device</param>
        private void ProccessDeviceConnectionLost(BluetoothDeviceMetadata device)
        {
            // The ConnectionStatus check makes repeated loss reports for the same device a no-op,
            // so a device is removed from the connected list at most once.
            if (device != null && device.ConnectionStatus)
            {
                device.ConnectionStatus = false;
                _connectedDevices.Remove(device);
            }
        }

        /// <summary>
        /// Handles the event when the device connection is lost
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void DevicesBluetooth_DeviceConnectionLostAsync(object sender, BluetoothEventArgs e)
        {
            try
            {
                // Matches by Id against the added list, not by reference, because the event
                // carries the plugin's own metadata instance. An unknown Id gives null, which the
                // next call ignores. Posted to the UI thread after any earlier connect event.
                _mainThread.BeginInvokeOnMainThread(() =>
                {
                    var device = AddedDevices.FirstOrDefault(x => x.Id.Equals(e.Device.Id));
                    ProccessDeviceConnectionLost(device);
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(DevicesBluetooth_DeviceConnectionLostAsync) }, { _message, $@"Error disconnecting the device. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Occurs when a device is discovered
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void DevicesBluetooth_DeviceDiscovered(object sender, BluetoothEventArgs e)
        {
            try
            {
                // Collection changes are posted to the UI thread because bound
                // ObservableCollections must change there; this handler may run on a plugin
                // thread.
                _mainThread.BeginInvokeOnMainThread(() =>
                {
                    if (e != null)
                    {
                        // Skips devices already listed by Id, so a device reported many times
                        // during a scan appears once.
                        if (!DiscoveredDevices.Any(x => x.Id.Equals(e.Device.Id)))
                        {
                            DiscoveredDevices.Add(e.Device);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(DevicesBluetooth_DeviceDiscovered) }, { _message, $@"Error handling the device discovered event. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Handles the device action discovered event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void DevicesBluetooth_ActionDiscoveredAsync(object sender, ActionEventArgs e)
        {
            try
            {
                switch (e.ActionName)
                {
                    case ActionType.ClickAdded:
                        MessagingCenter.Send<IBluetoothService>(this, "BluetoothClick");
                        break;
                    case ActionType.LongPressAdded:
                        MessagingCenter.Send<IBluetoothService>(this, "BluetoothLongPressed");
                        break;
                    case ActionType.DeviceConnectionLost:
                        // Data "false" (any case) is taken as a loss of all connections, so every
                        // added device is marked disconnected; any other value leaves the lists
                        // unchanged.
                        if (e.Data.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _mainThread.BeginInvokeOnMainThread(() =>
                            {
                                foreach (var item in AddedDevices)
                                {
                                    ProccessDeviceConnectionLost(item);
                                }
                            });
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(DevicesBluetooth_ActionDiscoveredAsync) }, { _message, $@"Error handling the action discovered event. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Occurs when a device is added
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void DevicesBluetooth_DeviceAdded(object sender, BluetoothEventArgs e)
        {
            try
            {
                _mainThread.BeginInvokeOnMainThread(() =>
                {
                    if (e != null)
                    {
                        // The same Id check as for discovered devices keeps one entry per device
                        // even when the add event repeats.
                        if (!AddedDevices.Any(x => x.Id.Equals(e.Device.Id)))
                        {
                            AddedDevices.Add(e.Device);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(DevicesBluetooth_DeviceAdded) }, { _message, $@"Error adding the device. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Connects to the added devices
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        public async Task ConnectToAddedDevicesAsync()
        {
            // A snapshot, as the add and connect events change the list while each connect is awaited.
            foreach (var item in AddedDevices.ToList())
            {
                await ConnectBLDeviceAsync(item);
            }
        }

        /// <summary>
        /// Disconnects from the added devices
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        public async Task DisconnectFromAddedDevicesAsync()
        {
            try
            {
                // Iterates over a snapshot because DisconnectBLDeviceAsync removes the device from
                // AddedDevices; the removal is posted to the UI thread and could otherwise change
                // the list mid-loop.
                foreach (var item in AddedDevices.ToList())
                {
                    if (item.ConnectionStatus)
                    {
                        await DisconnectBLDeviceAsync(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // The reported type name differs from the method name; searches in crash logs need
                // this exact string.
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, "DisconnectFromKnownDevicesAsync" }, { _message, $@"Error disconnecting devices. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Start looking for bluetooth budgets
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        public async Task StartScanningAsync()
        {
            try
            {
                var result = await _bluetoothDevices.StartScanningAsync();
                if (result.HasError)
                {
                    Crashes.TrackError(result.Error, new System.Collections.Generic.Dictionary<string, string>
                    {
                        {
                            _category, nameof(BluetoothService)
                        },
                        {
                            _type, nameof(StartScanningAsync)
                        },
                        {
                            _message, $"Error handling the start scanning for devices function. {result.Error?.Message}"
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(StartScanningAsync) }, { _message, $"Error handling the start scanning for devices function. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Stop looking for bluetooth budgets
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        public async Task StopScanningAsync()
        {
            try
            {
                var result = await _bluetoothDevices.StopScanningAsync();
                if (result.HasError)
                {
                    Crashes.TrackError(result.Error, new System.Collections.Generic.Dictionary<string, string>
                    {
                        {
                            _category, nameof(BluetoothService)
                        },
                        {
                            _type, nameof(StopScanningAsync)
                        },
                        {
                            _message, $"Error handling the stop scanning for devices function. {result.Error?.Message}"
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(StopScanningAsync) }, { _message, $"Error handling the stop scanning for devices function. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Disconnect from a bluetooth device
        /// </summary>
        /// <param name="deviceMetadata">Device metadata</param>
        /// <returns>Task for asynchronous operation</returns>
        public async Task<IBluetoothTaskResult> DisconnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata)
        {
            try
            {
                var result = await _bluetoothDevices.DisconnectBLDeviceAsync(deviceMetadata);

                // Removal runs whatever the plugin result holds, so a failed disconnect still
                // drops the device from both lists.
                _mainThread.BeginInvokeOnMainThread(() =>
                {
                    AddedDevices.Remove(deviceMetadata);
                    _connectedDevices.Remove(deviceMetadata);
                });

                return result;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(DisconnectBLDeviceAsync) }, { _message, $@"Error handling the 'DisconnectBLDeviceAsync' function. {ex?.Message}" } });
                // Exceptions become an error result, so callers must check HasError instead of
                // catching.
                return new BluetoothTaskResult(ex, $@"Error handling the 'DisconnectBLDeviceAsync' function. {ex?.Message}");
            }
        }

        /// <summary>
        /// Connect to a bluetooth device
        /// </summary>
        /// <param name="deviceMetadata">Device metadata</param>
        /// <returns>Task for asynchronous operation</returns>
        public async Task<IBluetoothTaskResult> ConnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata)
        {
            try
            {
                // An error result is logged and passed back unchanged; the lists are updated only
                // when the connected event fires.
                var result = await _bluetoothDevices.ConnectBLDeviceAsync(deviceMetadata);
                if (result.HasError)
                {
                    Crashes.TrackError(result.Error, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(ConnectBLDeviceAsync) }, { _message, $@"Error handling the 'ConnectBLDeviceAsync' function. {result.Error?.Message}" } });
                }

                return result;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(ConnectBLDeviceAsync) }, { _message, $@"Error handling the 'ConnectBLDeviceAsync' function. {ex?.Message}" } });
                return new BluetoothTaskResult(ex, $@"Error handling the 'ConnectBLDeviceAsync' function. {ex?.Message}");
            }
        }

        /// <summary>
        /// Stop the background thread
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        public async Task StopBackgroundThreadAsync()
        {
            try
            {
                var result = await _bluetoothDevices.StopBackgroundThreadAsync();
                if (result.HasError)
                {
                    Crashes.TrackError(result.Error, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(StopBackgroundThreadAsync) }, { _message, $@"Error handling the 'StopBackgroundThreadAsync' function. {result.Error?.Message}" } });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(StopBackgroundThreadAsync) }, { _message, $@"Error handling the 'StopBackgroundThreadAsync' function. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Start the background thread
        /// </summary>
        /// <returns>Task for asynchronous operation</returns>
        public async Task StartBackgroundThreadAsync()
        {
            try
            {
                var result = await _bluetoothDevices.StartBackgroundThreadAsync();
                if (result.HasError)
                {
                    Crashes.TrackError(result.Error, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(StartBackgroundThreadAsync) }, { _message, $@"Error handling the 'StartBackgroundThreadAsync' function. {result.Error?.Message}" } });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, nameof(StartBackgroundThreadAsync) }, { _message, $@"Error handling the 'StartBackgroundThreadAsync' function. {ex?.Message}" } });
            }
        }

        /// <summary>
        /// Handles the event when a fall is detected
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private async void Device_FallDetected(object sender, BluetoothEventArgs e)
        {
            // The message is sent before the sound so subscribers are not held up by the device
            // call. Being async void, any exception from the device call is not caught here.
            MessagingCenter.Send<IBluetoothService>(this, "BluetoothFallDetected");

            if (sender is VALRT valrt)
            {
                // Play sound and vibrate 
                await valrt.SoundButtonAlertAsync(AlertBehaviour.SoundLong);
            }
        }

        /// <summary>
        /// Handles the event when the device long pressed event is called
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private async void Device_ButtonLongPressed(object sender, BluetoothEventArgs e)
        {
            // The sound and acknowledgement run before the message, the reverse of the click
            // handler's order.
            if (sender is VALRT valrt)
            {
                // Play sound and vibrate 
                await valrt.SoundButtonAlertAsync(AlertBehaviour.SoundLong);

                // Acknowledge the long press
                await valrt.AcknowledgeLongPressAsync(true);
            }

            MessagingCenter.Send<IBluetoothService>(this, "BluetoothLongPressed");
        }

        /// <summary>
        /// Handles the event when the device clicked event is called
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private async void Device_ButtonClicked(object sender, BluetoothEventArgs e)
        {
            MessagingCenter.Send<IBluetoothService>(this, "BluetoothClick");
            if (sender is VALRT valrt)
            {
                // Play sound and vibrate 
                await valrt.SoundButtonAlertAsync(AlertBehaviour.SoundLong);
            }
        }

        /// <summary>
        /// Handles the event when a device connection is established
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void DevicesBluetooth_DeviceConnectedAsync(object sender, BluetoothEventArgs e)
        {
            try
            {
                // Like the add handler, the lists change on the UI thread. A device that connects
                // without an earlier add event is added here first so its status can be tracked.
                _mainThread.BeginInvokeOnMainThread(() =>
                {
                    if (!AddedDevices.Any(x => x.Id.Equals(e.Device.Id)))
                    {
                        AddedDevices.Add(e.Device);
                    }

                    var addedDevice = AddedDevices.FirstOrDefault(x => x.Id.Equals(e.Device.Id));
                    if (addedDevice != null)
                    {
                        addedDevice.ConnectionStatus = true;
                        // Battery level is copied from the event's instance to the shared one held in
                        // the lists.
                        addedDevice.BatteryLevel = e.Device.BatteryLevel;

                        _dialogService.ShowToast($@"{AppResources.DeviceConnected}: {e.Device.Name}");

                        // The Contains check stops repeated connect events from listing the same
                        // device twice.
                        if (!_connectedDevices.Contains(addedDevice))
                        {
                            _connectedDevices.Add(addedDevice);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // The reported type name is not this handler's name; crash log searches need this
                // exact string.
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> { { _category, nameof(BluetoothService) }, { _type, "ConnectToDeviceAsync" }, { _message, $@"Error connecting to the device. {ex?.Message}" } });
            }
        }
    }
}
