/*
 * Extension helpers that decide, from a UserWellnessCheck and a given time, whether the user may
 * report, is overdue or is paused, and that move times between a user's time zone and UTC. Each
 * time check converts the given time to UTC and compares it directly with the stored times, which
 * are read as UTC with no conversion. CanReport combines the report window check with the overdue
 * check.
 */
using Valbevex.Domain.Interfaces;
using System;

namespace Valbevex.Domain
{
    public static class UserWellnessCheckExtensions
    {
        /// <summary>
        /// True inside the window around the current report time or once overdue; for example, 90
        /// minutes after the report time is outside the window but counts as overdue if the user
        /// has not reported.
        /// </summary>
        public static bool CanReport(
          this UserWellnessCheck userWellnessCheck,
          DateTime dateTime)
        {
            return userWellnessCheck.IsWithinReportPeriod(dateTime) || userWellnessCheck.IsOverdueToReport(dateTime);
        }
        public static bool IsWithinReportPeriod(
          this UserWellnessCheck userWellnessCheck,
          DateTime dateTime)
        {
            // A null check or a missing current report time means no window.
            if (userWellnessCheck == null || !userWellnessCheck.CurrentReportTime.HasValue)
                return false;
            DateTime utcTime = dateTime.ToUniversalTime();
            DateTime reportTime = userWellnessCheck.CurrentReportTime.Value;
            // The window is open at both ends, from just after 180 minutes before the report time
            // to just before 60 minutes after it; with a report time of 12:00 UTC, 09:00 gives
            // false, 09:01 true, 12:59 true and 13:00 false.
            if (utcTime <= reportTime.AddMinutes(-180.0))
                return false;
            return utcTime < reportTime.AddMinutes(60.0);
        }
        public static bool IsOverdueToReport(
          this UserWellnessCheck userWellnessCheck,
          DateTime currentTime)
        {
            // First rule: an OverdueReportTime strictly earlier than now makes the check overdue,
            // whether or not the user has reported.
            if (userWellnessCheck != null)
            {
                DateTime? overdueReportTime = userWellnessCheck.OverdueReportTime;
                if (overdueReportTime.HasValue)
                {
                    DateTime utcNow = currentTime.ToUniversalTime();
                    if (overdueReportTime.Value < utcNow)
                        return true;
                }
            }
            // Second rule: with a current report time and HasUserReported() returning false, more
            // than 60 minutes past that time is overdue; exactly 60 minutes is not.
            if (userWellnessCheck != null)
            {
                DateTime? currentReportTime = userWellnessCheck.CurrentReportTime;
                if (currentReportTime.HasValue && userWellnessCheck.HasUserReported() == false)
                {
                    DateTime utcNow = currentTime.ToUniversalTime();
                    if (utcNow > currentReportTime.Value.AddMinutes(60.0))
                        return true;
                }
            }
            return false;
        }
        public static bool IsPaused(this UserWellnessCheck userWellnessCheck, DateTime currentTime)
        {
            // A missing pause start or missing duration means not paused.
            if (userWellnessCheck == null || !userWellnessCheck.PauseStartTime.HasValue)
                return false;
            int? durationInHours = userWellnessCheck.PauseDurationInHours;
            if (!durationInHours.HasValue)
                return false;
            DateTime pauseStartTime = userWellnessCheck.PauseStartTime.Value;
            DateTime utcNow = currentTime.ToUniversalTime();
            // A pause that starts now or later is not in effect yet.
            if (pauseStartTime >= utcNow)
                return false;
            // A zero duration is a pause with no end.
            if (durationInHours.Value == 0)
                return true;
            // The end is exclusive: a pause starting at 10:00 UTC for 2 hours holds at 11:59 but
            // not at 12:00.
            return pauseStartTime.AddHours(durationInHours.Value) > utcNow;
        }
        public static bool AreSettingsEqual(
          this UserWellnessCheck userWellnessCheck,
          IUserWellnessCheckSettings settings)
        {
            // True only when the selected days, both check times, both alternate check times and
            // the time zone id all match; unlike the other helpers, neither argument is checked
            // for null.
            if (userWellnessCheck.SelectedDays == settings.SelectedDays)
            {
                if (userWellnessCheck.CheckTime1 == settings.CheckTime1)
                {
                    if (userWellnessCheck.CheckTime2 == settings.CheckTime2)
                    {
                        if (userWellnessCheck.AlternateCheckTime1 == settings.AlternateCheckTime1)
                        {
                            if (userWellnessCheck.AlternateCheckTime2 == settings.AlternateCheckTime2)
                                return userWellnessCheck.TimeZoneId == settings.TimeZoneId;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null, blank or unknown id gives the machine's local zone, because any lookup exception
        /// is caught and dropped.
        /// </summary>
        public static TimeZoneInfo GetTimeZoneInfo(this string timeZoneId)
        {
            TimeZoneInfo tzi = TimeZoneInfo.Local;
            if (!string.IsNullOrWhiteSpace(timeZoneId))
            {
                try
                {
                    tzi = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                }
                catch (Exception)
                {
                }
            }
            return tzi;
        }


        /// <summary>
        /// Convert a nullable DateTime from a specific timezone to Utc. The date is returned unchanged if it has no value or its kind is unspecified.
        /// </summary>
        /// <param name="date">The DateTime to be converted to UTC</param>
        /// <param name="kind">Specify how the DateTime should be treated</param>
        /// <param name="tzInfoSource">The TimeZoneInfo to convert from</param>
        /// <returns>The DateTime value in UTC, or the original value if no conversion is done</returns>
        public static DateTime? ConvertToUtc(
          this DateTime? date,
          DateTimeKind kind,
          TimeZoneInfo tzInfoSource)
        {
            // The kind argument, not date.Value.Kind, decides this; any kind other than
            // Unspecified is converted from tzInfoSource.
            if (!date.HasValue || kind == DateTimeKind.Unspecified)
                return date;
            return TimeZoneInfo.ConvertTime(date.Value, tzInfoSource, TimeZoneInfo.Utc);
        }

        public static TimeSpan GetUtcOffset(this TimeZoneInfo tzi)
        {
            // Uses the offset in effect at this moment, so a zone with daylight saving gives
            // different answers at different times of year.
            return tzi.GetUtcOffset(new DateTimeOffset(DateTime.UtcNow, TimeSpan.Zero));
        }

        public static string GetWellnessCheckCurrentReportTimeInUserTimeZone(this UserWellnessCheck userWellnessCheck)
        {
            if (userWellnessCheck == null || !userWellnessCheck.CurrentReportTime.HasValue)
                return "";

            // Shifts the UTC report time by the zone's offset as of now, not as of the report
            // time; for example, 14:00 UTC with a current offset of -5 hours becomes 09:00, and an
            // unknown zone id uses the local zone's offset.
            var dateTimeInUserZone = userWellnessCheck.CurrentReportTime.Value.Add(userWellnessCheck.TimeZoneId.GetTimeZoneInfo().GetUtcOffset());
            // Formats the date and time with the current culture's short patterns.
            return $"{dateTimeInUserZone.ToShortDateString()} {dateTimeInUserZone.ToShortTimeString()}";
        }
    }
}
