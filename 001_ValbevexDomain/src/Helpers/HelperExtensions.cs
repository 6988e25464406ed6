/*
 * Converts between packed int bit masks and the boolean properties of settings models, and formats
 * UTC timestamps for display relative to now. GetPermissions and AssignPermissions cover the same
 * eight CirclePermissions bits. GetSettings and AssignSettings cover the same nine UserSettings
 * bits. A model turned into an int and back therefore keeps all its flags. The Has helpers test
 * one flag against an int. The date helpers compare against the machine's local clock.
 */
using System;
using System.Globalization;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Helpers
{
    public static class HelperExtensions
    {
        /// <summary>
        /// True only when every bit of the given flag is set. A combined flag needs all its bits:
        /// with ShareHistory|NotifyOnOverdue, a mask of 3 gives true and a mask of 1 gives false.
        /// </summary>
        public static bool HasCirclePermission(this int permissions, CirclePermissions permission)
        {
            return (permissions & (int)permission) == (int)permission;
        }

        public static bool HasSetting(this int userSettings, UserSettings setting)
        {
            return (userSettings & (int)setting) == (int)setting;
        }

        /// <summary>
        /// A combined mask such as WeekDays (31) is true only if all five weekdays are selected.
        /// None (0) always yields true, because any value ANDed with 0 equals 0.
        /// </summary>
        public static bool HasDay(this int selectedDays, Days day)
        {
            return (selectedDays & (int)day) == (int)day;
        }

        /// <summary>
        /// Picks a format by distance from now. The same calendar day within 24 hours shows the
        /// short time. Under 7 days shows the weekday name and time. The same year shows month and
        /// day with the time. Anything else shows the full date with the year.
        /// </summary>
        public static string FormatUtcDateToRelativeLocalDate(this DateTime date)
        {
            // The ticks are reinterpreted as UTC whatever the input Kind is. This makes
            // ToLocalTime convert even a value marked Local.
            var localTimeDate = new DateTime(date.Ticks, DateTimeKind.Utc);
            var timeStamp = localTimeDate.ToLocalTime();

            // Duration makes the gap absolute, so future timestamps fall into the same bands as
            // past ones.
            var difference = (DateTime.Now - timeStamp).Duration();
            if (difference < TimeSpan.FromHours(24))
            {
                // Within 24 hours but on another calendar day, the value falls through to the
                // weekday form. For example, yesterday at 23:00 seen at 08:00 shows the weekday
                // name.
                if (DateTime.Now.Day == timeStamp.Day)
                {
                    return timeStamp.ToString("t", CultureInfo.CurrentCulture);
                }
            }

            if (difference < TimeSpan.FromDays(7))
            {
                return timeStamp.ToString("dddd", CultureInfo.CurrentCulture) + " " + timeStamp.ToShortTimeString();
            }

            if (timeStamp.Year == DateTime.Now.Year)
            {
                return timeStamp.ToString("MMM dd", CultureInfo.CurrentCulture) + " " + timeStamp.ToShortTimeString();
            }

            return timeStamp.ToString("MMM dd, yyyy", CultureInfo.CurrentCulture) + " " +
                   timeStamp.ToShortTimeString();
        }

        /// <summary>
        /// Each true property ORs in one bit. All false gives 0, and all eight true gives 255.
        /// </summary>
        public static int GetPermissions(this ICircleMemberSettings model)
        {
            var result = 0;
            if (model.ShareMyHistory) { result |= (int)CirclePermissions.ShareHistory; }
            if (model.NotifyOnOverdueActivity) { result |= (int)CirclePermissions.NotifyOnOverdue; }
            if (model.NotifyOnHelpRequest) { result |= (int)CirclePermissions.NotifyOnHelpRequest; }
            if (model.ShareGPS) { result |= (int)CirclePermissions.ShareGPS; }
			if (model.NotifyOnOverdueWellnessCheck) { result |= (int)CirclePermissions.NotifyOnWellnessCheckOverdue; }
			if (model.CallOnOverdueActivity) { result |= (int)CirclePermissions.CallOnActivityOverdue; }
			if (model.CallOnHelpRequest) { result |= (int)CirclePermissions.CallOnHelpRequest; }
			if (model.CallOnOverdueWellnessCheck) { result |= (int)CirclePermissions.CallOnWellnessCheckOverdue; }
			return result;
        }

        /// <summary>
        /// All eight properties are overwritten from the mask, so a missing bit clears its
        /// property. Bits outside the eight flags are ignored.
        /// </summary>
        public static void AssignPermissions(this ICircleMemberSettings model, int permissions)
        {
            model.ShareMyHistory = permissions.HasCirclePermission(CirclePermissions.ShareHistory);
            model.NotifyOnOverdueActivity = permissions.HasCirclePermission(CirclePermissions.NotifyOnOverdue);
            model.NotifyOnHelpRequest = permissions.HasCirclePermission(CirclePermissions.NotifyOnHelpRequest);
            model.ShareGPS = permissions.HasCirclePermission(CirclePermissions.ShareGPS);
			model.NotifyOnOverdueWellnessCheck = permissions.HasCirclePermission(CirclePermissions.NotifyOnWellnessCheckOverdue);        
			model.CallOnOverdueActivity = permissions.HasCirclePermission(CirclePermissions.CallOnActivityOverdue);
			model.CallOnHelpRequest = permissions.HasCirclePermission(CirclePermissions.CallOnHelpRequest);
			model.CallOnOverdueWellnessCheck = permissions.HasCirclePermission(CirclePermissions.CallOnWellnessCheckOverdue);
		}

        /// <summary>
        /// All nine properties are set from the mask, and any property whose bit is absent is
        /// cleared. This reverses GetSettings.
        /// </summary>
        public static void AssignSettings(this IUserGeneralSettings model, int settings)
        {
            model.SendGPS = settings.HasSetting(UserSettings.SendGPS);
            model.EmailActivities = settings.HasSetting(UserSettings.EmailForActivities);
            model.EmailHelpRequests = settings.HasSetting(UserSettings.EmailForHelpRequests);
            model.EmailCircleEvents = settings.HasSetting(UserSettings.EmailForCircle);
            model.EmailWellnessCheck = settings.HasSetting(UserSettings.EmailForWellnessCheck);

            model.IvrForWellnessCheck = settings.HasSetting(UserSettings.IvrForWellnessCheck);
            model.IvrForActivityOverdueMemberOfCircle = settings.HasSetting(UserSettings.IvrForActivityOverdueMemberOfCircle);
            model.IvrForHelpRequestMemberOfCircle = settings.HasSetting(UserSettings.IvrForHelpRequestMemberOfCircle);
            model.IvrForWellnessCheckOverdueMemberOfCircle = settings.HasSetting(UserSettings.IvrForWellnessCheckOverdueMemberOfCircle);
        }

        /// <summary>
        /// The nine flags occupy bits 0 to 8, so all of them true gives 511.
        /// </summary>
        public static int GetSettings(this IUserGeneralSettings model)
        {
            var result = 0;
            if (model.SendGPS) { result |= (int)UserSettings.SendGPS; }
            if (model.EmailActivities) { result |= (int)UserSettings.EmailForActivities; }
            if (model.EmailHelpRequests) { result |= (int)UserSettings.EmailForHelpRequests; }
            if (model.EmailCircleEvents) { result |= (int)UserSettings.EmailForCircle; }
            if (model.EmailWellnessCheck) { result |= (int)UserSettings.EmailForWellnessCheck; }

            if (model.IvrForWellnessCheck) { result |= (int)UserSettings.IvrForWellnessCheck; }
            if (model.IvrForActivityOverdueMemberOfCircle) { result |= (int)UserSettings.IvrForActivityOverdueMemberOfCircle; }
            if (model.IvrForHelpRequestMemberOfCircle) { result |= (int)UserSettings.IvrForHelpRequestMemberOfCircle; }
            if (model.IvrForWellnessCheckOverdueMemberOfCircle) { result |= (int)UserSettings.IvrForWellnessCheckOverdueMemberOfCircle; }

            return result;
        }

        /// <summary>
        /// Compares against local DateTime.Now, so the argument is read as local time whatever its
        /// Kind. An equal time counts as reached.
        /// </summary>
        public static bool HasBeenReached(this DateTime dateTime)
        {
            return DateTime.Now >= dateTime;
        }
    }
}
