/*
 * Describes a timer: when it fires and a string naming its kind.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface ITimerMetadata
    {

        DateTime TriggerTime { get; set; }
        string TimerType { get; }
    }
}
