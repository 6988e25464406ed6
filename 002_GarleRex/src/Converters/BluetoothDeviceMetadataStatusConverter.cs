/*
 * Turns a bound BluetoothDeviceMetadata into the name of its device's connection state for
 * display, with no conversion back.
 */
using System;
using Plugin.Abstractions.Model;
using Plugin.BLE.Abstractions;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class BluetoothDeviceMetadataStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is BluetoothDeviceMetadata meta && meta.Device != null)
            {
                var state = meta.Device.State;
                return state.ToString();
            }

            // Anything that is not metadata with a device, null included, shows as the
            // Disconnected name.
            return DeviceState.Disconnected.ToString();
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
