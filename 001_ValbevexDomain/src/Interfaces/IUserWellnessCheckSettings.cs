/*
 * Declares wellness-check schedule settings: selected days as a plain int, four optional times of
 * day, and a time-zone id string.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckSettings
    {
        int SelectedDays { get; set; }
        TimeSpan? CheckTime1 { get; set; }
        TimeSpan? CheckTime2 { get; set; }
        TimeSpan? AlternateCheckTime1 { get; set; }
        TimeSpan? AlternateCheckTime2 { get; set; }
        string TimeZoneId { get; set; }
    }
}
