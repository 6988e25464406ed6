/*
 * Maps a circle status to a theme color taken from the application resources, so views can color a
 * status by binding to it. Convert accepts a CircleStatus or its integer value and passes both to
 * the static GetColor, which other converters also call directly. Any other value, null included,
 * gets the dark text color.
 */
using System;
using Valbevex.Domain;
using GarleRex.Helpers;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class CircleStatusColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is CircleStatus)
            {
                CircleStatus c = (CircleStatus)value;
                return GetColor(c);
            }
            else if  (value is int)
            {
                // An int is cast to the enum without a range check, so a number with no named
                // status falls to the orange default in GetColor.
                return GetColor((CircleStatus)value);
            }

            return StyleHelper.FindResource<Color>("ColorTextDark");
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Accepted maps to the green key, Declined to red, and every other status, Pending included, to
        /// orange.
        /// </summary>
        public static Color GetColor(CircleStatus status)
        {
            switch (status)
            {
                case CircleStatus.Accepted:
                    return StyleHelper.FindResource<Color>("ColorCircleStatusGreen");
                case CircleStatus.Declined:
                    return StyleHelper.FindResource<Color>("ColorCircleStatusRed");
                default:
                    return StyleHelper.FindResource<Color>("ColorCircleStatusOrange");
            }
        }
    }
}
