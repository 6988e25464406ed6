/*
 * Combines a subscription's product name, customer name and email with its status, plan details
 * and payment card.
 */
namespace Valbevex.Domain.Models
{
    public class UserExternalSubscriptionDetailsDto
    {
        public string ProductName { get; set; }

        public string CustomerName { get; set; }

        public string CustomerEmail { get; set; }

        public SubscriptionStatus Status { get; set; }

        public SubscriptionPlanDto Plan { get; set; }

        public CardDto Card { get; set; }
    }
}
