/*
 * Billing states of a subscription, from incomplete through active to canceled or unpaid, numbered
 * from zero.
 */
namespace Valbevex.Domain
{
    public enum SubscriptionStatus
    {
            Incomplete = 0,
            IncompleteExpired = 1,
            Trialing = 2,
            Active = 3,
            PastDue = 4,
            Canceled = 5,
            Unpaid = 6
        
    }
}
