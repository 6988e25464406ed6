/*
 * Holds a user's profile for binding and validation: Oid, first and last name and email are
 * required, the email must match an address shape, and dates and phone numbers carry DataType
 * hints. ErrorMessage and Display values are short identifiers such as RequiredError and
 * ErrorInvalidEmail.
 */
using Valbevex.Domain.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    public class UserDto : IUserInfo
    {
        public int Id { get; set; }
        /// <summary>
        /// Required on a non-nullable Guid passes even for Guid.Empty, because the value can never
        /// be null.
        /// </summary>
        [Required(ErrorMessage = "RequiredError")]
        public Guid Oid { get; set; }

        /// <summary>
        /// DataType is a formatting and editor hint; on its own it does not reject a bad date or
        /// phone number.
        /// </summary>
        [Display(Name = "DateOfBirth")]
        [DataType(DataType.Date, ErrorMessage = "ErrorInvalid")]
        public DateTime DateOfBirth { get; set; }

        [Required(ErrorMessage = "RequiredError")]
        [Display(Name = "FirstName")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "RequiredError")]
        [Display(Name = "LastName")]
        public string LastName { get; set; }

        /// <summary>
        /// EmailAddress only checks the shape of a supplied value and accepts null, so Required is
        /// what rejects a missing email.
        /// </summary>
        [DataType(DataType.EmailAddress)]
        [EmailAddress(ErrorMessage = "ErrorInvalidEmail")]
        [Required(ErrorMessage = "RequiredError")]
        public string Email { get; set; }

        [Display(Name = "AddressLine1")]
        public string AddressLine1 { get; set; }

        [Display(Name = "AddressLine2")]
        public string AddressLine2 { get; set; }

        [Display(Name = "MobileNumber")]
        [DataType(DataType.PhoneNumber, ErrorMessage = "ErrorInvalidPhoneNumber")]
        public string MobileNumber { get; set; }

        [Display(Name = "HomeNumber")]
        [DataType(DataType.PhoneNumber, ErrorMessage = "ErrorInvalidPhoneNumber")]
        public string HomeNumber { get; set; }

        [Display(Name = "City")]
        public string City { get; set; }

        [Display(Name = "ZipPostalCode")]
        [DataType(DataType.PostalCode)]
        public string ZipPostalCode { get; set; }

        /// <summary>
        /// Labels and messages use StateProvince while binding uses the property name RegionCode.
        /// </summary>
        [Display(Name = "StateProvince")]
        public string RegionCode { get; set; }

        [Display(Name = "Country")]
        public string CountryCode { get; set; }
        
        public Guid? ProfileImageId { get; set; }
        public DateTime? LastProfileImageUpdate { get; set; }

        public bool IsManagingAccounts { get; set; }
    }
}
