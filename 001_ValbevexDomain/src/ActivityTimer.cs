using System;

namespace Valbevex.Domain
{
    /// <summary>
    /// A running activity timer; times are UTC.
    /// </summary>
    public class ActivityTimer
    {
        public int Id { get; set; }
        public int? ActivityId { get; set; }
        public string Name { get; set; }
        public bool HighRisk { get; set; }
        public int Duration { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime GracePeriodEndTime { get; set; }
        public ActivityTimerState State { get; set; }
    }
}
