/*
 * Contact and address fields for a user profile, with data-annotation rules. First name, last name
 * and email are required, and email must also pass the address format check. Error messages and
 * display names are given as keys such as RequiredError, not as final text.
 */
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserInfo
    {
        [Required(ErrorMessage = "RequiredError")]
        [Display(Name = "FirstName")]
        string FirstName { get; set; }

        [Required(ErrorMessage = "RequiredError")]
        [Display(Name = "LastName")]
        string LastName { get; set; }

        [Required(ErrorMessage = "RequiredError")]
        [DataType(DataType.EmailAddress)]
        [EmailAddress(ErrorMessage = "ErrorInvalidEmail")]
        string Email { get; set; }

        [Display(Name = "AddressLine1")]
        string AddressLine1 { get; set; }

        [Display(Name = "AddressLine2")]
        string AddressLine2 { get; set; }

        [Display(Name = "MobileNumber")]
        [DataType(DataType.PhoneNumber, ErrorMessage = "ErrorInvalidPhoneNumber")]
        string MobileNumber { get; set; }

        [Display(Name = "HomeNumber")]
        [DataType(DataType.PhoneNumber, ErrorMessage = "ErrorInvalidPhoneNumber")]
        string HomeNumber { get; set; }

        [Display(Name = "City")]
        string City { get; set; }

        [Display(Name = "ZipPostalCode")]
        [DataType(DataType.PostalCode)]
        string ZipPostalCode { get; set; }

        /// <summary>
        /// Labeled StateProvince for display, though the property is named RegionCode.
        /// </summary>
        [Display(Name = "StateProvince")]
        string RegionCode { get; set; }

        /// <summary>
        /// Labeled Country, but the property holds a code rather than a name.
        /// </summary>
        [Display(Name = "Country")]
        string CountryCode { get; set; }
    }
}
