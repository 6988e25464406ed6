/*
 * Builds a display name for a binding from a User or a CircleInvite by joining FirstName and
 * LastName with one space. Any other value gives an empty string, and the conversion runs only one
 * way.
 */
using AutoMapper;
using GarleRex.Validations;
using System;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class UserFullNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The is test is already false for null, so a null value falls through to the empty
            // string.
            if (value is Valbevex.Domain.User &&
                value != null)
            {
                // A null FirstName or LastName is treated as empty by string concatenation, so a
                // user with only "Ann" gives "Ann " with a trailing space.
                return (value as Valbevex.Domain.User).FirstName + " " + (value as Valbevex.Domain.User).LastName;
            } else if (value is Valbevex.Domain.CircleInvite &&
                value != null)
            {
                return (value as Valbevex.Domain.CircleInvite).FirstName + " " + (value as Valbevex.Domain.CircleInvite).LastName;
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null means no reverse conversion is offered.
            return null;
        }
    }
}
