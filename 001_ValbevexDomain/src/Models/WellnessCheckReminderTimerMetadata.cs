/*
 * Timer payload for a wellness-check reminder. It holds the check id, the reminder's optional id
 * and time, and when the timer fires. TimerType returns TYPE.
 */
using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckReminderTimerMetadata : IUserWellnessCheckTimerMetadata, ITimerMetadata, IUserWellnessCheckReminder
    {
        public const string TYPE = "WellnessCheckReminderTimer";

        public int UserWellnessCheckId { get; set; }
        public Guid? ReminderId { get; set; }
        public DateTime? ReminderTime { get; set; }
        public DateTime TriggerTime { get; set; }

        public string TimerType => TYPE;
    }
}
