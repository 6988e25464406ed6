/*
 * Timer metadata for an activity timer: the timer id, when it fires, and a TimerType that always
 * returns TYPE.
 */
using Valbevex.Domain.Interfaces;
using System;

namespace Valbevex.Domain.Models
{
    public class ActivityTimerMetadata : ITimerMetadata
    {
        public const string TYPE = "ActivityTimer";

        public int ActivityTimerId { get; set; }

        /// <summary>
        /// A separate nullable property, so setting it does not set TriggerTime, and the reverse.
        /// </summary>
        [Obsolete("Typo in property name, use TriggerTime instead.")]
        public DateTime? TiggerTime
        {
            get;
            set;
        }

        public DateTime TriggerTime { get; set; }

        public string TimerType { get { return TYPE; } }
    }
}
