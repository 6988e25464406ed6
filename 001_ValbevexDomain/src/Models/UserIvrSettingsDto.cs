/*
 * A phone number with a verified flag and a country code that MaxLength limits to 2 characters.
 */
using Valbevex.Domain.Interfaces;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    public class UserIvrSettingsDto : IUserIvrNumber
    {
        public string PhoneNumber { get; set; }

        [MaxLength(2)]
        public string CountryCode { get; set; }

        public bool IsVerified { get; set; }
    }
}
