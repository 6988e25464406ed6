/*
 * Turns a UserLogCategory into localized text by looking up a key built from the enum name in the
 * AppResources resource set. If the value cannot be cast to the enum, "N/A" is returned instead,
 * and the conversion runs only one way.
 */
using AutoMapper;
using Valbevex.Domain;
using GarleRex.Resources;
using GarleRex.Validations;
using System;
using System.Resources;
using System.Text;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class UserLogCategoryToStringConverter : IValueConverter
    {
        /// <summary>
        /// Static, so one ResourceManager is shared by every converter instance.
        /// </summary>
        private static ResourceManager rm = new ResourceManager(typeof(AppResources).FullName, typeof(AppResources).Assembly);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Resource key is "UserLogCategory_" plus the enum name, e.g. HelpRequested looks
                // up "UserLogCategory_HelpRequested".
                var category = (UserLogCategory)value;
                // If no resource matches the key, GetString returns null, so the binding gets null
                // rather than "N/A".
                return GetResxValueByName("UserLogCategory_" + category.ToString());
            }
            catch (Exception)
            {
                return "N/A";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private string GetResxValueByName(string name)
        {
            // GetString without a culture uses the current UI culture, not the culture argument
            // passed to Convert.
            return rm.GetString(name);
        }
    }
}
