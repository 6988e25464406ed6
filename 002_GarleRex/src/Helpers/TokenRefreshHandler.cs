/*
 * HTTP handler that adds a bearer token to outgoing requests and, when the server answers 401,
 * gets a fresh token and sends the request once more. The token is cached in a static field shared
 * by every instance. The in-flight login task is kept per instance, so concurrent requests on one
 * handler wait for the same login. Requests that already carry an Authorization header are sent
 * unchanged the first time.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using GarleRex.Services;
using Microsoft.Identity.Client;

namespace GarleRex.Helpers
{
    public class TokenRefreshHandler : DelegatingHandler
    {
        private IAuthenticationService _authenticationService;

        public TokenRefreshHandler(IAuthenticationService authenticationService)
            : this(new HttpClientHandler())
        {
            _authenticationService = authenticationService;
        }

        Task<AuthenticationResult> currentLogin = null;
        static string savedToken = null;

        /// <summary>
        /// After this call, the next request that needs a header logs in again instead of reusing
        /// the cached token.
        /// </summary>
        public static void ClearCachedToken()
        {
            savedToken = null;
        }

        protected TokenRefreshHandler(HttpMessageHandler innerHandler)
            : base(innerHandler)
        {
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {

            if (!HasAuthorizationHeader(request))
                await SetAuthenticationHeadersAsync(request);


            var response = await base.SendAsync(request, cancellationToken);

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // Force bypasses the cached token. The second response is returned whatever its
                // status, so there is only one retry; the first one is released.
                response.Dispose();
                await SetAuthenticationHeadersAsync(request, true);
                response = await base.SendAsync(request, cancellationToken);
            }
            return response;
        }

        private bool HasAuthorizationHeader(HttpRequestMessage request)
        {
            return request?.Headers?.Authorization != null;
        }

        async Task SetAuthenticationHeadersAsync(HttpRequestMessage request, bool force = false)
        {
            AuthenticationResult result = null;
            // A login that is already running is joined even when force is set, so a retry after
            // 401 uses that login's token.
            if (currentLogin != null && !currentLogin.IsCompleted)
            {
                result = await currentLogin;
            }
            else
            {
                if (!force && !string.IsNullOrEmpty(savedToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", savedToken);
                    return;
                }
                // If LoginAsync throws, the exception leaves SendAsync. A faulted task stored here
                // counts as completed, so the next call starts a new login.
                currentLogin = _authenticationService.LoginAsync();
                result = await currentLogin;
            }

            // A null result leaves the header as it was, so on the 401 retry the old token is sent
            // again.
            if (result != null && request != null && request.Headers != null)
            {
                savedToken = result.AccessToken;
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", savedToken);
            }
        }
    }
}
