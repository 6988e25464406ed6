/*
 * Picks a background color for a circle list item. An item whose owner asked for help gets the
 * help-requested color, and an item whose membership is pending gets the pending status color.
 * Every other item keeps the default color.
 */
using System;
using Valbevex.Domain;
using GarleRex.Helpers;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class CircleItemBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is CircleItemDto circle && circle != null)
            {
                // Help requested is checked first, so a pending item that asked for help shows the
                // help color.
                if (circle.HasRequestedHelp)
                {
                    return StyleHelper.FindResource<Color>("ColorRequestedHelp");
                }
                else if (circle?.MemberOfCircle?.Status == CircleStatus.Pending)
                {
                    // Goes through the shared status mapping, so pending items match the status
                    // color used by the other converter.
                    return CircleStatusColorConverter.GetColor(CircleStatus.Pending);
                }
            }

            return Color.Default;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private Color GetColor(CircleStatus status)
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
