using System;
using System.Globalization;
using Valbevex.Domain.Helpers;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    /// <summary>
    /// Shows a UTC date as a local date relative to now; anything else gives null, so a binding's TargetNullValue shows.
    /// </summary>
    public class UtcDateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.FormatUtcDateToRelativeLocalDate() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
