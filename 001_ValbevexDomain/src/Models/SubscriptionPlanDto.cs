/*
 * Describes a plan by name, price as a long, currency, billing interval and trial length in days.
 */
namespace Valbevex.Domain.Models
{
    public class SubscriptionPlanDto
    {
        public string Name { get; set; }

        public long Price { get; set; }

        public string Currency { get; set; }

        public PlanInteval Interval { get; set; }

        public long TrialPeriodInDays { get; set; }
    }
}
