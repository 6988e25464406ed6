/*
 * Wraps a single phone verification status for a response.
 */
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class UserPhoneNumberVerificationStatusDto
    {
        public PhoneVerificationStatus Status { get; set; }
    }
}
