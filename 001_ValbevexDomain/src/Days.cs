/*
 * Bit flags for the days of the week, one bit per day from Monday. Combined masks cover weekdays,
 * weekends and all seven days.
 */
using System;

namespace Valbevex.Domain
{
    [Flags]
    public enum Days
    {
        None = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64,
        WeekDays = Monday | Tuesday | Wednesday | Thursday | Friday,
        WeekendDays = Saturday | Sunday,
        SevenDays = Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday,
    }
}
