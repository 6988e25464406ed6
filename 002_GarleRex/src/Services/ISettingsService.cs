using Valbevex.Domain;
using Plugin.Abstractions.Model;
using System;
using System.Collections.Generic;

namespace GarleRex.Services
{
    public interface ISettingsService
    {
        /// <summary>
        /// Gets the preferred gps precision
        /// </summary>
        int GetGpsPrecision();

        /// <summary>
        /// Sets the preferred gps precision
        /// </summary>
        void SetGpsPrecision(int precision);

        /// <summary>
        /// Gets the user OID
        /// </summary>
        Guid GetUserOid();

        /// <summary>
        /// Sets the user OID
        /// </summary>
        void SetUserOid(Guid userOid);

        /// <summary>
        /// Holds the device registration stored on this device between runs.
        /// </summary>
        DeviceRegistration GetDeviceRegistration();

        void SetDeviceRegistration(DeviceRegistration device);

        /// <summary>
        /// Returns the Bluetooth devices saved on this device; SetBluetoothDevices replaces the
        /// whole list rather than adding to it.
        /// </summary>
        IEnumerable<BluetoothDeviceMetadata> GetBluetoothDevices();
        void SetBluetoothDevices(IEnumerable<BluetoothDeviceMetadata> devices);
    }
}
