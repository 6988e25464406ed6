/*
 * Declares nullable pause settings for wellness checks: a start time and an hour count.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckPauseSettings
    {
        DateTime? PauseStartTime { get; set; }
        int? PauseDurationInHours { get; set; }
    }
}
