/*
 * Chooses a glyph character for a circle status icon, with a boolean parameter that selects the
 * small glyph over the regular one.
 */
using System;
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class StatusToFontAwesomeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or non-bool parameter means regular size.
            bool isSmallSize = parameter != null && parameter is bool ? (bool)parameter : false;
            if (value is CircleStatus)
            {
                // All three statuses map to the same pair of glyphs, so the status only decides
                // whether a glyph is returned at all.
                switch ((CircleStatus)value)
                {
                    case CircleStatus.Accepted:
                        return isSmallSize ? "\uF111" : "\uF0C8";
                    case CircleStatus.Declined:
                        return isSmallSize ? "\uF111" : "\uF0C8";
                    case CircleStatus.Pending:
                        return isSmallSize ? "\uF111" : "\uF0C8";
                }
            }
            // Non-status values, null included, give an empty string.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
