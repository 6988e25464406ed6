using System;
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class StatusToStringConverter : IValueConverter
    {
        /// <summary>
        /// Persists between calls: a call without a bool parameter reuses the last one this
        /// instance was given.
        /// </summary>
        private bool ShowPendingOnly = false;
        private static System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(Resources.AppResources).FullName, typeof(Resources.AppResources).Assembly);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(parameter != null && parameter is bool)
            {
                ShowPendingOnly = (bool)parameter;
            }

            // In pending-only mode only Pending gets a label; every other value gives an empty
            // string.
            if (ShowPendingOnly) 
            {
                if(value?.ToString() != CircleStatus.Pending.ToString())
                {
                    return string.Empty;
                }
            }

            // Looks up "Status_" plus the value's text, e.g. Pending gives "Status_Pending"; a
            // null value gives "Status_", and a missing key gives null.
            return GetResxValueByName($"Status_{value}");
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private string GetResxValueByName(string name)
        {
            return rm.GetString(name);
        }
    }
}
