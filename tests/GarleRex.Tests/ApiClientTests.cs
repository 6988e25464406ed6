using System.Net.Http;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Services;
using Microsoft.Identity.Client;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using Xunit;

namespace GarleRex.Tests
{
    /// <summary>
    /// The app's API client, built by ValbevexApiClientService with the token handler, against the
    /// API stand-in.
    /// </summary>
    public class ApiClientTests
    {
        static async Task<ValbevexApiClient> SignedInClientAsync(string email)
        {
            SignInPage.Email = email;
            SignInPage.Name = "Cy Tester";
            await Phone.OnMainAsync(() => AppContainer.Resolve<IAuthenticationService>().LoginAsync());
            return AppContainer.Resolve<IValbevexApiClientService>().GetClient();
        }

        [Fact]
        public async Task Profile_UnknownUserIsNotFoundUntilCreated()
        {
            await using var phone = await Phone.StartAsync();
            var client = await SignedInClientAsync("cy@example.com");

            var notFound = await Assert.ThrowsAsync<ApiException<JsonError>>(() => client.GetUserOidAsync("en-US"));
            Assert.Equal(404, notFound.StatusCode);

            var details = await client.UserCreateAsync("en-US", new UserDto { Email = "cy@example.com", FirstName = "Cy", LastName = "Tester" });
            Assert.Equal(details.Oid, await client.GetUserOidAsync("en-US"));
            Assert.Equal("Cy", phone.Api.Store.Find(details.Oid).Profile.FirstName);
        }

        [Fact]
        public async Task Timers_SecondStartConflictsAndExtendIsRangeChecked()
        {
            await using var phone = await Phone.StartAsync();
            var client = await SignedInClientAsync("dee@example.com");
            var oid = (await client.UserCreateAsync("en-US", new UserDto { Email = "dee@example.com", FirstName = "Dee", LastName = "Tester" })).Oid;
            var start = new StartActivityTimerParameter { ActivityTimerDto = new ActivityTimerDto { Name = "Run", Duration = 30 } };

            var timer = await client.StartActivityTimerAsync(oid, "en-US", start);
            var conflict = await Assert.ThrowsAsync<ApiException<JsonError>>(() => client.StartActivityTimerAsync(oid, "en-US", start));
            Assert.Equal(409, conflict.StatusCode);
            Assert.False(string.IsNullOrEmpty(conflict.Result.Error.Message));

            var outOfRange = await Assert.ThrowsAsync<ApiException>(() => client.ExtendActivityTimerAsync(oid, "en-US", new ExtendActivityTimerParameter { ActivityTimerId = timer.Id, TimeInMinutes = 1441 }));
            Assert.Equal(422, outOfRange.StatusCode);

            await client.EndActivityTimerAsync(oid, "en-US", new EndActivityTimerParameter { ActivityTimerId = timer.Id });
            Assert.Null((await client.GetUserDetailsAsync(oid, "en-US")).ActivityTimer);
        }

        [Fact]
        public async Task Requests_WithoutTokenAreUnauthorized()
        {
            await using var phone = await Phone.StartAsync();
            var client = new ValbevexApiClient(phone.Api.BaseUrl, new HttpClient());

            var unauthorized = await Assert.ThrowsAsync<ApiException>(() => client.GetUserOidAsync("en-US"));
            Assert.Equal(401, unauthorized.StatusCode);
        }
    }
}
