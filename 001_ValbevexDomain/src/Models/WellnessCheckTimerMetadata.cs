/*
 * Timer payload that schedules the next wellness check. It carries the check id, that check's
 * optional id and time, and the trigger time. TimerType returns TYPE.
 */
using System;
using Valbevex.Domain.Interfaces;
using Newtonsoft.Json;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckTimerMetadata : IUserWellnessCheckTimerMetadata, ITimerMetadata, IUserWellnessCheckNextCheck
    {
        public const string TYPE = "WellnessCheckTimer";

        public int UserWellnessCheckId { get; set; }
        public Guid? NextCheckId { get; set; }
        public DateTime? NextCheckTime { get; set; }
        public DateTime TriggerTime { get; set; }

        public string TimerType => TYPE;
    }
}
