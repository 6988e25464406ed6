/*
 * Stages an activity timer moves through, from running to overdue states.
 */
namespace Valbevex.Domain
{
    public enum ActivityTimerState
    {
        InProgress = 1,

        OverdueGracePeriod = 2,

        OverdueCircleNotified = 3,

        OverdueCircleAcknowledged = 4
    }
}
