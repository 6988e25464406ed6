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
            var val = value;
            if(parameter != null && parameter is bool)
            {
                bool parameterAsBool = (bool)parameter;
                ShowPendingOnly = parameterAsBool;
            }

            // In pending-only mode only Pending gets a label; every other value gives an empty
            // string.
            if (ShowPendingOnly) 
            {
                if(val?.ToString() != CircleStatus.Pending.ToString())
                {
                    return string.Empty;
                }
            }

            // Looks up "Status_" plus the value's text, e.g. Pending gives "Status_Pending"; a
            // null value gives "Status_", and a missing key gives null.
            return GetResxNameByValue($"Status_{val}");
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private string GetResxNameByValue(string value)
        {
            return rm.GetString(value);
        }
    }
}
