/*
 * Turns a bound User into a boolean that is true only when its HelpRequest is set. Any other
 * value, including null, gives false, and the conversion runs only one way.
 */
using AutoMapper;
using GarleRex.Validations;
using System;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class UserHasRequestedHelpConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Valbevex.Domain.User &&
                value != null)
            {
                // Only whether HelpRequest is null matters here; its contents are not examined.
                return (value as Valbevex.Domain.User)?.HelpRequest != null;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
