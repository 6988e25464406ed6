/*
 * Turns an item count into a visibility flag that is true only for a count of zero, unless the
 * parameter inverts it.
 */
using System;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class NoItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool withParam = false;
            if (parameter is bool paramAsBool)
            {
                withParam = paramAsBool;
            }

            if (value is int count)
            {
                // A true parameter inverts the test: count 3 gives false by default but true with
                // the parameter.
                if (withParam)
                {
                    return count != 0;
                }
                return count == 0;
            }

            // Non-int values, null included, give false in both modes.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
