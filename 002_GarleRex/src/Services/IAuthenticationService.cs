/*
 * Declares sign-in operations built on the Microsoft Identity client: interactive, silent and
 * password-change flows return its AuthenticationResult, while getters expose the user's email,
 * name, provider and Oid.
 */
using Microsoft.Identity.Client;
using System.Threading.Tasks;

namespace GarleRex.Services
{
    public interface IAuthenticationService
    {
        string GetAuthenticationEmail();
        string GetAuthenticationName();
        string GetAuthenticationProvider();
        System.Guid GetAuthenticationOid();
        Task<AuthenticationResult> LoginAsync();
        Task<AuthenticationResult> SilentLoginAsync();
        Task<AuthenticationResult> ChangePasswordAsync();
        Task LogoutAsync();
    }
}
