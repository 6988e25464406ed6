/*
 * Reports whether a bound value is a string with visible content, for example to show a label only
 * when it has text.
 */
using System;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    class StringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string val = value as string;
            // Null, non-string values, and empty or whitespace-only strings all give false.
            if (val != null && !string.IsNullOrWhiteSpace(val))
            {
                return true;
            }

            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
