/*
 * Maps a UserLogCategory to a theme color found through StyleHelper. Emergency-type categories
 * give ColorLogEmergency, overdue and reminder categories give ColorLogWarning, and every other
 * category falls back to ColorPrimary. A value that cannot be read as the enum also gives
 * ColorPrimary, and the conversion runs only one way.
 */
using AutoMapper;
using Valbevex.Domain;
using GarleRex.Helpers;
using GarleRex.Validations;
using System;
using Xamarin.Forms;

namespace GarleRex.Converters
{
    public class UserLogCategoryToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing throws if value is null or not a boxed UserLogCategory, which sends
                // control to the catch block.
                var status = (UserLogCategory)value;
                switch (status)
                {
                    case UserLogCategory.HelpRequested:
                    case UserLogCategory.ActivityGracePeriodEnded:
                    case UserLogCategory.WellnessCheckOverdueReport:
                        // Three categories share this color: HelpRequested,
                        // ActivityGracePeriodEnded and WellnessCheckOverdueReport.
                        return StyleHelper.FindResource<Color>("ColorLogEmergency");
                    case UserLogCategory.ActivityOverdue:
                    case UserLogCategory.WellnessCheckReportDueReminder:
                    case UserLogCategory.IvrHelpRequestCallToCircleMember:
                    case UserLogCategory.IvrWellnessCheckReportOverdueCallToCircleMember:
                        return StyleHelper.FindResource<Color>("ColorLogWarning");
                    default:
                        // Any category not listed above, including ones added to the enum later,
                        // gets the primary color.
                        return StyleHelper.FindResource<Color>("ColorPrimary");
                }
            }
            catch (Exception)
            {
                // The fallback repeats the default color, so a bad value looks the same as an
                // unlisted category.
                return StyleHelper.FindResource<Color>("ColorPrimary");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
