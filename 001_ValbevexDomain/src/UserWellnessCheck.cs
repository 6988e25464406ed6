using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain
{
    /// <summary>
    /// Times are UTC.
    /// </summary>
    public class UserWellnessCheck : IUserWellnessCheckSettings, IUserWellnessCheckPauseSettings
    {
        public int SelectedDays { get; set; }
        public TimeSpan? CheckTime1 { get; set; }
        public TimeSpan? CheckTime2 { get; set; }
        public TimeSpan? AlternateCheckTime1 { get; set; }
        public TimeSpan? AlternateCheckTime2 { get; set; }
        public string TimeZoneId { get; set; }
        public DateTime? PauseStartTime { get; set; }
        public int? PauseDurationInHours { get; set; }
        public DateTime? CurrentReportTime { get; set; }
        public DateTime? OverdueReportTime { get; set; }
        public DateTime? LastReportTime { get; set; }

        /// <summary>
        /// A report counts for the current check once it falls after the start of its report
        /// window (180 minutes before CurrentReportTime).
        /// </summary>
        public bool HasUserReported()
            => LastReportTime.HasValue && CurrentReportTime.HasValue && LastReportTime.Value > CurrentReportTime.Value.AddMinutes(-180.0);
    }
}
