/*
 * Carries a subscription signup: the subscriber's and payer's email and names as separate fields,
 * a phone number, the subscription type, a new password, a plan id and a payment intent id.
 */
namespace Valbevex.Domain.Models
{
    public class SubscribeDto
    {
        public string Email { get; set; }

        public string PayerEmail { get; set; }

        public string FirstName { get; set; }

        public string PayerFirstName { get; set; }

        public string LastName { get; set; }

        public string PayerLastName { get; set; }

        public string PhoneNumber { get; set; }

        public SubscriptionType SubscriptionType { get; set; }

        public string NewPassword { get; set; }

        public string PlanId { get; set; }

        public string PaymentIntentId { get; set; }
    }
}
