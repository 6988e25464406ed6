// Stands in for Microsoft.Identity.Client (MSAL) signing in to Azure AD B2C, with the B2C sign-in page played
// by the host. Host/test control surface (class SignInPage):
//   SignInPage.Email, Name        who the user signs in as on the next interactive sign-in; Email null means the
//                                 user closes the page (MsalClientException "authentication_canceled").
// Accounts stay per client id in the phone's storage (the Preferences stand-in), as the phone's token cache outlives
// the app. Tokens are unsigned JWTs ({"alg":"none","typ":"JWT"}) valid for an hour; silent sign-in renews them when
// less than five minutes are left. The oid claim is the MD5 hash of the lowercase e-mail read as a Guid.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Runs every call in-process, with no browser or network: the interactive call reads
    /// SignInPage, and each ExecuteAsync does its work before it returns, so its task is already
    /// completed or faulted. The builders carry only a few of MSAL's options, and several of these
    /// take an argument and drop it.
    /// </summary>
    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage) : base(errorMessage) => ErrorCode = errorCode;
        public string ErrorCode { get; }
    }

    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }

    public class MsalServiceException : MsalException
    {
        public MsalServiceException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }

    public class MsalUiRequiredException : MsalServiceException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }

    public readonly struct Prompt
    {
        readonly string _value;
        Prompt(string value) => _value = value;
        public static readonly Prompt SelectAccount = new("select_account");
        /// <summary>
        /// Only SelectAccount exists here, while MSAL's Prompt also offers ForceLogin, Consent,
        /// NoPrompt and others.
        /// </summary>
        public override string ToString() => _value;
    }

    public interface IAccount
    {
        string Username { get; }
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(string accessToken, string idToken, DateTimeOffset expiresOn) =>
            (AccessToken, IdToken, ExpiresOn) = (accessToken, idToken, expiresOn);

        public string AccessToken { get; }
        public string IdToken { get; }
        /// <summary>
        /// This is internal here, so app code cannot read it, while MSAL's AuthenticationResult
        /// exposes ExpiresOn publicly.
        /// </summary>
        internal DateTimeOffset ExpiresOn { get; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
        Task RemoveAsync(IAccount account);
    }

    public static class SignInPage
    {
        public static string Email { get; set; }
        public static string Name { get; set; }
    }

    public sealed class PublicClientApplicationBuilder
    {
        string _clientId, _authority, _redirectUri;

        public static PublicClientApplicationBuilder Create(string clientId) => string.IsNullOrEmpty(clientId)
            ? throw new MsalClientException("no_client_id", "No client id was given.") : new() { _clientId = clientId };

        public PublicClientApplicationBuilder WithB2CAuthority(string authorityUri) { _authority = new Uri(authorityUri).AbsoluteUri; return this; }
        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri) { _redirectUri = redirectUri; return this; }
        /// <summary>Only iOS keeps tokens in a keychain group; the phone here is Android.</summary>
        public PublicClientApplicationBuilder WithIosKeychainSecurityGroup(string keychainSecurityGroup) => this;

        public IPublicClientApplication Build() =>
            Uri.TryCreate(_redirectUri, UriKind.Absolute, out _) && _authority != null
                ? new PublicClientApplication(_clientId, _authority)
                : throw new MsalClientException("invalid_request", "A B2C authority and an absolute redirect URI are required.");
    }

    public sealed class AcquireTokenInteractiveParameterBuilder
    {
        readonly PublicClientApplication _app;
        readonly string[] _scopes;
        string _authority;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app, string[] scopes) =>
            (_app, _scopes, _authority) = (app, scopes, app.Authority);

        /// <summary>
        /// The parent is dropped here, while in MSAL on Android it is the activity the sign-in
        /// browser is launched from.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent) => this;
        /// <summary>The host always names the account, so the account picker select_account asks for is its choice.</summary>
        public AcquireTokenInteractiveParameterBuilder WithPrompt(Prompt prompt) => this;
        public AcquireTokenInteractiveParameterBuilder WithB2CAuthority(string authorityUri) { _authority = new Uri(authorityUri).AbsoluteUri; return this; }
        public Task<AuthenticationResult> ExecuteAsync() => PublicClientApplication.Run(() => _app.SignIn(_scopes, _authority));
    }

    public sealed class AcquireTokenSilentParameterBuilder
    {
        readonly PublicClientApplication _app;
        readonly string[] _scopes;
        readonly IAccount _account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication app, string[] scopes, IAccount account) =>
            (_app, _scopes, _account) = (app, scopes, account);

        public Task<AuthenticationResult> ExecuteAsync() => PublicClientApplication.Run(() => _app.Renew(_scopes, _account));
    }

    sealed class PublicClientApplication : IPublicClientApplication
    {
        sealed class Account : IAccount
        {
            public string Username { get; init; }
            public Guid Oid { get; init; }
            public string Name, Authority;
            public AuthenticationResult Result;
        }

        static readonly Dictionary<string, List<Account>> _caches = new();
        readonly List<Account> _cache;
        readonly string _clientId;
        internal readonly string Authority;

        internal PublicClientApplication(string clientId, string authority)
        {
            (_clientId, Authority) = (clientId, authority);
            lock (_caches)
                if (!_caches.TryGetValue(clientId, out _cache))
                    _caches[clientId] = _cache = Load(clientId);
        }

        // The phone's token cache outlives the app: the accounts are kept in the phone's storage.
        static string CacheKey(string clientId) => "msal.accounts." + clientId;

        static List<Account> Load(string clientId) =>
            (Xamarin.Essentials.Preferences.Get(CacheKey(clientId), null)?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? [])
                .Select(line => line.Split('\t'))
                .Select(f => new Account { Username = f[0], Oid = Guid.Parse(f[1]), Name = f[2], Authority = f[3] })
                .ToList();

        void Save() => Xamarin.Essentials.Preferences.Set(CacheKey(_clientId),
            string.Join("\n", _cache.Select(a => string.Join("\t", a.Username, a.Oid, a.Name, a.Authority))));

        public Task<IEnumerable<IAccount>> GetAccountsAsync() { lock (_cache) return Task.FromResult<IEnumerable<IAccount>>(_cache.ToList()); }
        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes) => new(this, scopes.ToArray());
        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account) => new(this, scopes.ToArray(), account);
        public Task RemoveAsync(IAccount account) { lock (_cache) { _cache.Remove(account as Account); Save(); } return Task.CompletedTask; }

        internal static Task<T> Run<T>(Func<T> work)
        {
            try { return Task.FromResult(work()); }
            catch (Exception ex) { return Task.FromException<T>(ex); }
        }

        internal AuthenticationResult SignIn(string[] scopes, string authority)
        {
            var email = SignInPage.Email?.Trim();
            if (string.IsNullOrEmpty(email))
                throw new MsalClientException("authentication_canceled", "User canceled authentication.");
            lock (_cache)
            {
                var account = _cache.FirstOrDefault(a => string.Equals(a.Username, email, StringComparison.OrdinalIgnoreCase));
                if (account == null)
                    _cache.Add(account = new Account { Username = email, Oid = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant()))) });
                (account.Name, account.Authority) = (SignInPage.Name ?? email, authority);
                Save();
                return account.Result = Mint(account, scopes);
            }
        }

        internal AuthenticationResult Renew(string[] scopes, IAccount account)
        {
            lock (_cache)
            {
                if (account is not Account cached || !_cache.Contains(cached))
                    throw new MsalUiRequiredException(account == null ? "user_null" : "no_tokens_found", "No signed-in account matches; sign in interactively.");
                // A cached result that is still fresh comes back whatever scopes are asked for,
                // whereas MSAL looks up a token for the requested scopes.
                return cached.Result?.ExpiresOn > DateTimeOffset.UtcNow.AddMinutes(5) ? cached.Result : cached.Result = Mint(cached, scopes);
            }
        }

        AuthenticationResult Mint(Account account, string[] scopes)
        {
            var now = DateTimeOffset.UtcNow;
            var claims = new Dictionary<string, object>
            {
                ["iss"] = account.Authority, ["aud"] = _clientId, ["sub"] = account.Oid, ["oid"] = account.Oid,
                ["emails"] = new[] { account.Username }, ["name"] = account.Name,
                ["tfp"] = account.Authority.TrimEnd('/').Split('/')[^1],
                ["iat"] = now.ToUnixTimeSeconds(), ["nbf"] = now.ToUnixTimeSeconds(), ["exp"] = now.AddHours(1).ToUnixTimeSeconds(),
            };
            var idToken = Jwt(claims);
            var scope = scopes.FirstOrDefault() ?? "";
            claims["aud"] = scope.Contains('/') ? scope[..scope.LastIndexOf('/')] : _clientId;
            claims["scp"] = string.Join(" ", scopes.Select(s => s[(s.LastIndexOf('/') + 1)..]));
            return new AuthenticationResult(Jwt(claims), idToken, now.AddHours(1));
        }

        static string Jwt(Dictionary<string, object> claims) =>
            Base64Url.EncodeToString("{\"alg\":\"none\",\"typ\":\"JWT\"}"u8) + "." + Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(claims)) + ".";
    }
}
