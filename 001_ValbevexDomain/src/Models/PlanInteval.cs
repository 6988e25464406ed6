/*
 * Four plan interval units with implicit values 0 (Day) through 3 (Year).
 */
namespace Valbevex.Domain.Models
{
    public enum PlanInteval
    {
        Day,
        Week,
        Month,
        Year
    }
}
