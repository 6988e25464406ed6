using System.Net.Http;
using GarleRex.Helpers;

namespace GarleRex.Services
{
    public class ValbevexApiClientService : IValbevexApiClientService
    {
        /// <summary>
        /// The App.config key holding the web API's base URL.
        /// </summary>
        public const string ApiBaseUrlKey = "ApiBaseUrl";

        private readonly IAuthenticationService _authenticationService;
        private ValbevexApiClient _client;

        public ValbevexApiClientService(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Built on first use and shared; its handler adds the bearer token and signs in again
        /// after a 401.
        /// </summary>
        public ValbevexApiClient GetClient()
        {
            return _client ??= new ValbevexApiClient(PCLAppConfig.ConfigurationManager.AppSettings[ApiBaseUrlKey],
                new HttpClient(new TokenRefreshHandler(_authenticationService)));
        }
    }
}
