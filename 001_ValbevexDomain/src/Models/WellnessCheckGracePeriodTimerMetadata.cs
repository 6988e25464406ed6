/*
 * Timer payload for a wellness-check grace period. It carries the check id, the grace period's
 * optional id and expiry, and when the timer fires. TimerType is fixed to TYPE.
 */
using System;
using Valbevex.Domain.Interfaces;
using Newtonsoft.Json;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckGracePeriodTimerMetadata : IUserWellnessCheckTimerMetadata, ITimerMetadata, IUserWellnessCheckGracePeriod
    {
        public const string TYPE = "WellnessCheckGracePeriodTimer";

        public int UserWellnessCheckId { get; set; }
        public Guid? GracePeriodId { get; set; }
        public DateTime? GracePeriodExpiryTime { get; set; }
        public DateTime TriggerTime { get; set; }

        public string TimerType => TYPE;
    }
}
