/*
 * Holds an optional pause start time and an optional pause duration in hours.
 */
using Valbevex.Domain.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    public class UserWellnessCheckPauseSettingsDto : IUserWellnessCheckPauseSettings
    {
        public DateTime? PauseStartTime { get; set; }
        public int? PauseDurationInHours { get; set; }
    }
}
