/*
 * Extends the basic ids and email with optional UserAzureB2C and User records.
 */
namespace Valbevex.Domain.Models
{
    public class LoggednUserInfo : BasicLoggedInUserInfo
    {
        public UserAzureB2C? UserAzureB2C { get; set; }
        public User? User { get; set; }
    }
}
