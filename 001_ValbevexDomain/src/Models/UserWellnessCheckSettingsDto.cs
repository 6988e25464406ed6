using System;
using Valbevex.Domain.Interfaces;
using Newtonsoft.Json;

namespace Valbevex.Domain.Models
{
    /// <summary>
    /// Daily check-in schedule for one user; SelectedDays is a Days bit mask and the four times are
    /// times of day.
    /// </summary>
    public class UserWellnessCheckSettingsDto : IUserWellnessCheckSettings
    {
        public int SelectedDays { get; set; }
        public TimeSpan? CheckTime1 { get; set; }
        public TimeSpan? CheckTime2 { get; set; }
        public TimeSpan? AlternateCheckTime1 { get; set; }
        public TimeSpan? AlternateCheckTime2 { get; set; }
        public string TimeZoneId { get; set; }

        /// <summary>
        /// Returns true when any time is null, since only pairs with both values set are compared;
        /// equal times count as ordered.
        /// </summary>
        public bool AreTimesInProperOrder()
        {
            // The saved times need to be in order
            // time1 and time2 cannot be backwards.
            // time1 < time2
            if (CheckTime1 != null && CheckTime2 != null &&
                CheckTime1 > CheckTime2)
            {
                return false;
            }

            // The saved times need to be in order
            // alt1 and alt2 cannot be backwards.
            // alt1 < alt2
            if (AlternateCheckTime1 != null && AlternateCheckTime2 != null &&
                AlternateCheckTime1 > AlternateCheckTime2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every pair of set times must be at least 5 hours apart going both ways around the clock,
        /// so a day of 24 hours holds at most a few checks.
        /// </summary>
        public bool AreTimesProperlyApart()
        {
            // First check forward from time1 to time2,
            //      time 2 must be at least 5 hours past time 1
            // then check forward from time2 across midnight to time1,
            //      that gap must be at least 5 hours as well
            if (CheckTime1 != null && CheckTime2 != null)
            {
                // 1
                var timeDifference = CheckTime2 - CheckTime1;
                if (timeDifference < TimeSpan.FromHours(5.0))
                {
                    return false;
                }

                // 2
                timeDifference = TimeSpan.FromHours(24.0) - CheckTime2;
                // Wrap gap from time2 to time1 next day, e.g. 08:00 and 20:00 gives 4h + 8h = 12h.
                timeDifference = CheckTime1 + timeDifference;
                if (timeDifference < TimeSpan.FromHours(5.0))
                {
                    return false;
                }
            }

            // First check forward from alt1 to alt2,
            //      alt 2 must be at least 5 hours past alt 1
            // then check forward from alt2 across midnight to alt1,
            //      that gap must be at least 5 hours as well
            if (AlternateCheckTime1 != null && AlternateCheckTime2 != null)
            {
                // 1
                var timeDifference = (AlternateCheckTime2 - AlternateCheckTime1);
                if (timeDifference < TimeSpan.FromHours(5.0))
                {
                    return false;
                }

                // 2
                timeDifference = TimeSpan.FromHours(24.0) - AlternateCheckTime2;
                timeDifference = AlternateCheckTime1 + timeDifference;
                if (timeDifference < TimeSpan.FromHours(5.0))
                {
                    return false;
                }

            }

            // Takes the later of the two main times; a null on either side leaves the other, since
            // comparisons with null are false.
            var startTime = CheckTime1 ?? CheckTime2;
            if (CheckTime2 > startTime)
            {
                startTime = CheckTime2;
            }

            // Takes the earlier of the two alternate times, to measure the gap from the main set
            // across midnight into the alternate set.
            var endTime = AlternateCheckTime1 ?? AlternateCheckTime2;
            if (AlternateCheckTime2 < endTime)
            {
                endTime = AlternateCheckTime2;
            }

            // first compare from start time across midnight to end time
            if (startTime != null && endTime != null)
            {
                // E.g. start 20:00 and end 02:00 gives 4h + 2h = 6h, which passes.
                var timeDifference = TimeSpan.FromHours(24.0) - startTime;
                timeDifference = endTime + timeDifference;
                if (timeDifference < TimeSpan.FromHours(5.0))
                {
                    return false;
                }
            }

            // Reverse check: earliest main time against latest alternate time, wrapping from the
            // alternate set into the main set.
            startTime = CheckTime1 ?? CheckTime2;
            if (CheckTime2 < startTime)
            {
                startTime = CheckTime2;
            }

            endTime = AlternateCheckTime1 ?? AlternateCheckTime2;
            if (AlternateCheckTime2 > endTime)
            {
                endTime = AlternateCheckTime2;
            }

            // Second compare from end time across midnight to start time
            if (startTime != null && endTime != null)
            {
                var timeDifference = TimeSpan.FromHours(24.0) - endTime;
                timeDifference = startTime + timeDifference;
                if (timeDifference < TimeSpan.FromHours(5.0))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
