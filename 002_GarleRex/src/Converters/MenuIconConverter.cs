/*
 * Maps each menu entry type to the name of the image asset used as its icon, one asset name per
 * listed type.
 */
using System;
using GarleRex.Enumerations;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class MenuIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a MenuItemType, since null or another type makes the cast throw. A
            // MenuItemType value with no case here falls through to an empty icon name.
            switch ((MenuItemType)value)
            {
                case MenuItemType.Status:
                    return "tab_home";
                case MenuItemType.About:
                    return "menu_about";
                case MenuItemType.Profile:
                    return "menu_profile";
                case MenuItemType.Settings:
                    return "menu_settings";
                case MenuItemType.Logout:
                    return "menu_logout";
                case MenuItemType.Contact:
                    return "menu_contact";
                case MenuItemType.History:
                    return "menu_history";
                case MenuItemType.Help:
                    return "menu_help";
                case MenuItemType.Bluetooth:
                    return "menu_bluetooth";
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Icon binding is one-way, so converting back throws.
            throw new NotSupportedException();
        }
    }
}
