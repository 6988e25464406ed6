/*
 * Same three fields as an IVR number, but with no validation attributes.
 */
namespace Valbevex.Domain.Interfaces
{
    public interface IUserIvrSettings
    {
        string PhoneNumber { get; set; }
        string CountryCode { get; set; }
        bool IsVerified { get; set; }
        
    }
}
