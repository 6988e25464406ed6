// Stands in for the button library's device model (namespace Plugin.Abstractions.Model): what the app keeps about
// one Bluetooth button. Device and BluetoothDevice point at the live device and are left out when it is saved as JSON.
using System;
using System.Runtime.Serialization;
using Plugin.BLE.Abstractions;

namespace Plugin.Abstractions.Model
{
    public class BluetoothDeviceMetadata
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>Kept by the app: set when it hears the device connect, cleared when it hears the connection go.</summary>
        public bool ConnectionStatus { get; set; }

        public int BatteryLevel { get; set; }

        /// <summary>The device is paired with this phone.</summary>
        public bool IsSaved { get; set; }

        [IgnoreDataMember]
        public IDevice Device { get; set; }

        [IgnoreDataMember]
        public object BluetoothDevice { get; set; }
    }
}
