// Stands in for Tsunami.Essentials.Xamarin (+ .Models, .Events, .Enums), the VALRT Bluetooth panic button library:
// buttons the host switches on are discovered while the app scans, paired and connected when the app asks, and
// report clicks and long presses while connected; the host can also take one out of range.
// Events are raised on the thread of the call that causes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Abstractions.Model;
using Plugin.BLE.Abstractions;
using Tsunami.Essentials.Xamarin.Enums;
using Tsunami.Essentials.Xamarin.Events;
using Tsunami.Essentials.Xamarin.Models;

namespace Tsunami.Essentials.Xamarin.Enums
{
    public enum ActionType { ClickAdded, LongPressAdded, DeviceConnectionLost }

    public enum AlertBehaviour { SoundEnd, SoundLong }
}

namespace Tsunami.Essentials.Xamarin.Events
{
    public class BluetoothEventArgs : EventArgs
    {
        public BluetoothEventArgs(BluetoothDeviceMetadata device) => Device = device;

        public BluetoothDeviceMetadata Device { get; }
    }

    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(ActionType actionName, string data) => (ActionName, Data) = (actionName, data);

        public ActionType ActionName { get; }

        /// <summary>The button's id.</summary>
        public string Data { get; }
    }
}

namespace Tsunami.Essentials.Xamarin.Models
{
    public interface IBluetoothTaskResult
    {
        bool HasError { get; }
        Exception Error { get; }
        string Message { get; }
    }

    public class BluetoothTaskResult : IBluetoothTaskResult
    {
        public BluetoothTaskResult(Exception ex = null, string message = null) => (Error, Message) = (ex, message ?? ex?.Message);

        public bool HasError => Error != null;
        public Exception Error { get; }
        public string Message { get; }
    }

    /// <summary>A VALRT button. The host presses it, takes it away and brings it back; the app sounds its alerts.</summary>
    public class VALRT : IDevice
    {
        readonly List<AlertBehaviour> _alerts = new();

        internal VALRT(string name) => Metadata = new BluetoothDeviceMetadata { Id = Guid.NewGuid(), Name = name, Device = this, BluetoothDevice = this };

        internal BluetoothDeviceMetadata Metadata { get; }

        public string Name => Metadata.Name;
        public DeviceState State { get; internal set; }
        public bool InRange { get; internal set; } = true;
        public int BatteryLevel { get; set; } = 100;

        /// <summary>Every alert the button played, in order.</summary>
        public IReadOnlyList<AlertBehaviour> Alerts { get { lock (_alerts) return _alerts.ToList(); } }

        public Task<IBluetoothTaskResult> SoundButtonAlertAsync(AlertBehaviour behaviour)
        {
            if (State != DeviceState.Connected) return BluetoothDevices.Failed($"{Name} is not connected.");
            lock (_alerts) _alerts.Add(behaviour);
            return BluetoothDevices.Done();
        }

        public Task<IBluetoothTaskResult> AcknowledgeLongPressAsync(bool acknowledge) =>
            State != DeviceState.Connected ? BluetoothDevices.Failed($"{Name} is not connected.") : BluetoothDevices.Done();

        /// <summary>A short press; false when the button is not connected, so nobody hears it.</summary>
        public bool Click() => BluetoothDevices.Press(this, ActionType.ClickAdded);

        public bool LongPress() => BluetoothDevices.Press(this, ActionType.LongPressAdded);

        /// <summary>The button goes out of range; a connected one reports the connection lost.</summary>
        public void Drop() => BluetoothDevices.Leave(this);

        /// <summary>The button comes back in range: discovered again while scanning, reconnected if paired while the background thread runs.</summary>
        public void Return() => BluetoothDevices.Arrive(this);
    }
}

namespace Tsunami.Essentials.Xamarin
{
    public static class BluetoothDevices
    {
        static readonly object _lock = new();
        static readonly List<VALRT> _buttons = new(), _known = new(), _discovered = new();
        static bool _scanning, _background;

        public static event EventHandler<BluetoothEventArgs> DeviceConnected;
        public static event EventHandler<ActionEventArgs> ActionDiscovered;
        public static event EventHandler<BluetoothEventArgs> DeviceAdded;
        public static event EventHandler<BluetoothEventArgs> DeviceConnectionLost;
        public static event EventHandler<BluetoothEventArgs> DeviceDiscovered;

        public static IEnumerable<BluetoothDeviceMetadata> DiscoveredDevices { get { lock (_lock) return _discovered.Select(d => d.Metadata).ToList(); } }

        public static IEnumerable<BluetoothDeviceMetadata> KnownDevices { get { lock (_lock) return _known.Select(d => d.Metadata).ToList(); } }

        #region The phone's side (host and tests)
        /// <summary>Every button switched on so far.</summary>
        public static IReadOnlyList<VALRT> Buttons { get { lock (_lock) return _buttons.ToList(); } }

        /// <summary>A new button is switched on next to the phone.</summary>
        public static VALRT SwitchOnButton(string name = "VALRT")
        {
            var button = new VALRT(name);
            lock (_lock) _buttons.Add(button);
            Arrive(button);
            return button;
        }

        /// <summary>A new phone (each test's): no buttons around, none known, and no app listening yet.</summary>
        public static void Reset()
        {
            lock (_lock) { _buttons.Clear(); _known.Clear(); _discovered.Clear(); }
            (_scanning, _background) = (false, false);
            DeviceConnected = null; ActionDiscovered = null; DeviceAdded = null; DeviceConnectionLost = null; DeviceDiscovered = null;
        }
        #endregion

        public static Task<IBluetoothTaskResult> StartScanningAsync()
        {
            _scanning = true;
            foreach (var button in Buttons.Where(b => b.InRange)) Discover(button);
            return Done();
        }

        public static Task<IBluetoothTaskResult> StopScanningAsync()
        {
            _scanning = false;
            return Done();
        }

        /// <summary>While the background thread runs, paired buttons coming back in range are reconnected.</summary>
        public static Task<IBluetoothTaskResult> StartBackgroundThreadAsync()
        {
            _background = true;
            Reconnect();
            return Done();
        }

        public static Task<IBluetoothTaskResult> StopBackgroundThreadAsync()
        {
            _background = false;
            return Done();
        }

        /// <summary>Pairs (first time) and connects the button.</summary>
        public static Task<IBluetoothTaskResult> ConnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata)
        {
            var button = Find(deviceMetadata);
            if (button == null || !button.InRange) return Failed($"{deviceMetadata?.Name} is not in range.");
            Connect(button);
            return Done();
        }

        /// <summary>Disconnects and unpairs the button.</summary>
        public static Task<IBluetoothTaskResult> DisconnectBLDeviceAsync(BluetoothDeviceMetadata deviceMetadata)
        {
            var button = Find(deviceMetadata);
            if (button == null) return Failed($"{deviceMetadata?.Name} is unknown.");
            button.State = DeviceState.Disconnected;
            button.Metadata.IsSaved = false;
            lock (_lock) _known.Remove(button);
            return Done();
        }

        internal static Task<IBluetoothTaskResult> Done() => Task.FromResult<IBluetoothTaskResult>(new BluetoothTaskResult());

        internal static Task<IBluetoothTaskResult> Failed(string message) =>
            Task.FromResult<IBluetoothTaskResult>(new BluetoothTaskResult(new InvalidOperationException(message)));

        internal static bool Press(VALRT button, ActionType action)
        {
            if (button.State != DeviceState.Connected) return false;
            ActionDiscovered?.Invoke(button, new ActionEventArgs(action, button.Metadata.Id.ToString()));
            return true;
        }

        internal static void Leave(VALRT button)
        {
            button.InRange = false;
            lock (_lock) _discovered.Remove(button);
            if (button.State == DeviceState.Disconnected) return;
            button.State = DeviceState.Disconnected;
            DeviceConnectionLost?.Invoke(button, new BluetoothEventArgs(button.Metadata));
        }

        internal static void Arrive(VALRT button)
        {
            button.InRange = true;
            bool known;
            lock (_lock) known = _known.Contains(button);
            if (known && _background) Connect(button);
            else if (!known && _scanning) Discover(button);
        }

        static VALRT Find(BluetoothDeviceMetadata metadata)
        {
            lock (_lock) return _buttons.FirstOrDefault(b => b.Metadata.Id.Equals(metadata?.Id));
        }

        static void Discover(VALRT button)
        {
            lock (_lock)
            {
                if (_known.Contains(button) || _discovered.Contains(button)) return;
                _discovered.Add(button);
            }
            DeviceDiscovered?.Invoke(button, new BluetoothEventArgs(button.Metadata));
        }

        static void Reconnect()
        {
            foreach (var button in Buttons.Where(b => b.InRange && b.State == DeviceState.Disconnected && b.Metadata.IsSaved)) Connect(button);
        }

        static void Connect(VALRT button)
        {
            if (button.State == DeviceState.Connected) return;
            bool added;
            lock (_lock)
            {
                added = !_known.Contains(button);
                if (added) _known.Add(button);
                _discovered.Remove(button);
            }

            button.State = DeviceState.Connected;
            button.Metadata.IsSaved = true;
            button.Metadata.BatteryLevel = button.BatteryLevel;
            if (added) DeviceAdded?.Invoke(button, new BluetoothEventArgs(button.Metadata));
            DeviceConnected?.Invoke(button, new BluetoothEventArgs(button.Metadata));
        }
    }
}
