/*
 * Subscription kinds; Personal is zero, so an unset value reads as Personal.
 */
namespace Valbevex.Domain
{
    public enum SubscriptionType
    {
        Personal = 0,
        Caregiver = 1,
        Upgrade = 2,
        Verify = 3
    }
}
