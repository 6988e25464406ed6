/*
 * Keeps app settings in Xamarin.Essentials Preferences under four fixed keys: a GPS precision
 * integer, a user Guid stored as text, and device registration and Bluetooth device data stored as
 * Newtonsoft JSON strings. Each getter returns a fallback when its key is missing or empty: 2,
 * Guid.Empty or null. JSON errors on read or write are reported to App Center Crashes with
 * category, type and message properties and then swallowed. A failed read returns null, and a
 * failed write stores nothing.
 */
using System;
using System.Collections.Generic;
using Valbevex.Domain;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Abstractions.Model;
using Xamarin.Essentials;

namespace GarleRex.Services
{
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// These are the Preferences keys. Renaming one leaves values saved under the old key
        /// unread.
        /// </summary>
        const string GPS_PRECISION = "GpsPrecision";
        const string USER_OID = "UserOid";
        const string DEVICE_REGISTRATION = "DeviceRegistration";
        const string BLUETOOTH_DEVICES = "BluetoothDevices";

        //GPS_PRECISION
        public int GetGpsPrecision()
        {
            // Returns 2 until SetGpsPrecision has stored a value.
            return Preferences.Get(GPS_PRECISION, 2);
        }

        public void SetGpsPrecision(int precision)
        {
            Preferences.Set(GPS_PRECISION, precision);
        }

        //USER_OID
        public Guid GetUserOid()
        {
            var stringGuid = Preferences.Get(USER_OID, "");
            // A missing key yields "", which maps to Guid.Empty. A stored value comes from
            // SetUserOid's ToString and is parsed back here.
            if (!String.IsNullOrEmpty(stringGuid))
                return Guid.Parse(stringGuid);
            else
                return Guid.Empty;
        }

        public void SetUserOid(Guid userOid)
        {
            // Guid.ToString() writes the hyphenated 32-digit form that Guid.Parse in GetUserOid
            // accepts.
            Preferences.Set(USER_OID, userOid.ToString());
        }

        //DeviceRegistration
        public DeviceRegistration GetDeviceRegistration()
        {
            // A null default makes a missing key take the same IsNullOrEmpty path as an empty
            // string.
            var DeviceRegistrationString = Preferences.Get(DEVICE_REGISTRATION, null);
            if (!String.IsNullOrEmpty(DeviceRegistrationString))
            {
                try
                {
                    return JsonConvert.DeserializeObject<DeviceRegistration>(DeviceRegistrationString);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Category", nameof(SettingsService) },
                        { "Type", "GetDeviceRegistration" },
                        { "Message", $"Error DeserializeObject in {nameof(GetDeviceRegistration)}: {ex?.Message}" }
                    });
                    // Corrupt JSON yields null, the same result as a missing key, so callers
                    // cannot tell the two apart.
                    return null;
                }
            }
            return null;
        }

        public void SetDeviceRegistration(DeviceRegistration device)
        {
            try
            {
                // Serializing a null device gives the text "null", which later reads back as null.
                var DeviceRegistration = JsonConvert.SerializeObject(device);
                // This runs only after serialization succeeds, so an exception leaves the
                // previously stored value in place.
                Preferences.Set(DEVICE_REGISTRATION, DeviceRegistration);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Category", nameof(SettingsService) },
                        { "Type", "SetDeviceRegistration" },
                        { "Message", $"Error {nameof(SetDeviceRegistration)}: {ex?.Message}" }
                    });
            }
        }

        //Bluetooth devices
        public IEnumerable<BluetoothDeviceMetadata> GetBluetoothDevices()
        {
            var BluetoothDevicesString = Preferences.Get(BLUETOOTH_DEVICES, null);
            if (!String.IsNullOrEmpty(BluetoothDevicesString))
            {
                try
                {
                    // Newtonsoft builds the IEnumerable as a List, so callers get a fully read
                    // collection rather than a lazy sequence.
                    return JsonConvert.DeserializeObject<IEnumerable<BluetoothDeviceMetadata>>(BluetoothDevicesString);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Category", nameof(SettingsService) },
                        { "Type", "GetBluetoothDevices" },
                        { "Message", $"Error DeserializeObject in {nameof(GetBluetoothDevices)}: {ex?.Message}" }
                    });
                    return null;
                }
            }
            return null;
        }

        public void SetBluetoothDevices(IEnumerable<BluetoothDeviceMetadata> devices)
        {
            try
            {
                var DevicesAsString = JsonConvert.SerializeObject(devices);
                // The whole stored list is replaced, so callers must pass every device they want
                // kept.
                Preferences.Set(BLUETOOTH_DEVICES, DevicesAsString);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Category", nameof(SettingsService) },
                        { "Type", "SetBluetoothDevices" },
                        { "Message", $"Error {nameof(SetBluetoothDevices)}: {ex?.Message}" }
                    });
            }
        }
    }
}
