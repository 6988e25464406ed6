/*
 * Phone number for IVR calls; it is required, and its country code is at most two characters.
 */
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserIvrNumber
    {
        [Required]
        string PhoneNumber { get; set; }

        [MaxLength(2)]
        string CountryCode { get; set; }

        bool IsVerified { get; set; }
    }
}
