using System;
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class PendingStatusToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Compares names, so both a CircleStatus and its name as a string match Pending; null and
        /// anything else give false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value?.ToString() == CircleStatus.Pending.ToString())
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
