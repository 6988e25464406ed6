/*
 * Stages of phone verification, where zero is unverified and two is approved.
 */
namespace Valbevex.Domain
{
    public enum PhoneVerificationStatus
    {
        Unverified = 0,
        Pending = 1,
        Approved = 2,
        Denied = 3
    }
}
