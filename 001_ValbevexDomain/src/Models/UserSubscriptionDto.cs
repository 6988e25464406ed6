/*
 * Records one user subscription: separate subscriber and payer Oids, customer, subscription and
 * payment method ids, status, type, promo code, upgrade flag, an optional email verification code,
 * creation date and optional external details.
 */
using System;

namespace Valbevex.Domain.Models
{
    public class UserSubscriptionDto
    {
        public int Id { get; set; }

        public Guid SubscriberUserOid { get; set; }

        public Guid PayerUserOid { get; set; }

        public string CustomerId { get; set; }

        public string SubscriptionId { get; set; }

        public string PaymentMethodId { get; set; }

        public SubscriptionStatus Status { get; set; }
        public SubscriptionType SubscriptionType { get; set; }

        public string PromoCode { get; set; }

        public bool IsUpgraded { get; set; }

        public Guid? EmailVerificationCode { get; set; }

        public DateTime CreateDate { get; set; }

        public UserExternalSubscriptionDetailsDto ExternalDetails { get; set; }
    }
}
