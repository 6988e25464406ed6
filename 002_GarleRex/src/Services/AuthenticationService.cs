/*
 * Signs users in and out through an MSAL public client set up for a B2C authority, and exposes
 * claims read from the latest ID token. Init builds the client from app settings the first time
 * any public login or logout method runs, so the claim getters return empty values until a login
 * has filled IdTokenObject. LoginAsync first tries SilentLoginAsync with the first cached account
 * and falls back to an interactive prompt. A service error whose message contains AADB2C90118
 * sends it to ChangePasswordAsync under the reset-password policy. Each login path in LoginAsync
 * hands its result to ProcessAuthenticationResultAsync, which decodes the token payload, while
 * LogoutAsync removes every cached account, clears that state and notifies the rest of the app.
 */
using AutoMapper;
using Microsoft.AppCenter.Crashes;
using Microsoft.Identity.Client;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using GarleRex.Helpers;

using Xamarin.Forms;

namespace GarleRex.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Stays null until the first Init call and is then reused for every later token request
        /// and account operation.
        /// </summary>
        IPublicClientApplication authClient;
        /// <summary>
        /// Filled by splitting one comma-separated setting, so "a,b" gives two scopes; the same
        /// array is sent with silent, interactive and reset-password requests.
        /// </summary>
        string[] _scopes;
        string _appID;
        string _authority;
        string _signUpSignInPolicy;
        string _keychainSecurityGroup;
        string _resetPasswordPolicy;

        private readonly ISettingsService _settingsService;
        private readonly INotificationHubService _notificationHubService;
        private readonly IBluetoothService _bluetoothService;

        /// <summary>
        /// Useful for iOS Authentication
        /// </summary>
        public static object ParentWindow { get; set; }

        public AuthenticationService(ISettingsService settingsService, INotificationHubService notificationHubService,
            IBluetoothService bluetoothService)
        {
            _settingsService = settingsService;
            _notificationHubService = notificationHubService;
            _bluetoothService = bluetoothService;
        }

        /// <summary>
        /// Decoded JSON payload of the latest ID token. It is null before any successful login and
        /// after logout, and the four GetAuthentication methods read their claims from it.
        /// </summary>
        JObject IdTokenObject { get; set; }


        #region Construction Methods

        void Init()
        {
            if (authClient == null)
            {
                _appID = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_ApplicationID"];
                _scopes = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_Scopes"].Split(",".ToCharArray());
                _authority = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_Authority"];
                _signUpSignInPolicy = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_SignUpSignInPolicy"];
                _keychainSecurityGroup = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_KeychainSecurityGroup"];
                _resetPasswordPolicy = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_ResetPasswordPolicy"];

                authClient = PublicClientApplicationBuilder.Create(_appID)
                            .WithB2CAuthority(_authority + _signUpSignInPolicy)
                            .WithRedirectUri("msal"+_appID+"://auth")
                            .WithIosKeychainSecurityGroup(_keychainSecurityGroup)
                            .Build();
            }
        }

        /// <summary>
        /// Awaiting a completed task leaves the method with no real asynchronous work. A null
        /// result clears the app's stored user oid and the token payload; LogoutAsync relies on
        /// this.
        /// </summary>
        async Task ProcessAuthenticationResultAsync(AuthenticationResult authResult)
        {
            await Task.FromResult(0);

            if (authResult != null)
            {
                // If the token cannot be split or decoded, the exception is swallowed and the
                // previous IdTokenObject stays in place.
                try
                {
                    IdTokenObject = ParseIdToken(authResult.IdToken);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                App.ClearUserOid();
                IdTokenObject = null;
            }
        }
        #endregion Construction Methods

        #region Authentication Methods
        public string GetAuthenticationEmail()
        {
            if (IdTokenObject != null)
            {
                // The emails claim is read as a collection, and only its first entry is returned.
                var emails = IdTokenObject["emails"];

                if (emails != null && emails.Count() > 0)
                    return emails.First().ToString();
            }

            return string.Empty;
        }

        public string GetAuthenticationProvider()
        {
            if (IdTokenObject != null)
            {
                JToken idp = IdTokenObject["idp"];
                if (idp != null)
                {
                    return idp.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing oid claim, or one that is not a valid GUID and makes the constructor throw,
        /// both yield Guid.Empty.
        /// </summary>
        public Guid GetAuthenticationOid()
        {
            try
            {
                if (IdTokenObject != null)
                {
                    JToken objectId = IdTokenObject["oid"];
                    if (objectId != null)
                    {
                        return new Guid(objectId.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }

            return Guid.Empty;
        }

        public string GetAuthenticationName()
        {
            if (IdTokenObject != null)
            {
                JToken name = IdTokenObject["name"];
                if (name != null)
                {
                    return name.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the token result, or null once any failure has been handled. Cancellation is not
        /// reported to crash tracking: it is detected by a message containing AADB2C90091 or, for
        /// MsalException, by the authentication_canceled error code.
        /// </summary>
        public async Task<AuthenticationResult> LoginAsync()
        {
            Init();

            AuthenticationResult result;

            try
            {
                result = await SilentLoginAsync();

                // Null here means either no cached account exists or the silent request threw and
                // SilentLoginAsync swallowed the error.
                if (result == null)
                {
                    result = await authClient
                        .AcquireTokenInteractive(_scopes)
                        .WithParentActivityOrWindow(ParentWindow)
                        .ExecuteAsync();

                    // The interactive result must be processed here, because SilentLoginAsync only
                    // processes the results it obtains itself.
                    await ProcessAuthenticationResultAsync(result);
                }

                return result;
            }
            catch (MsalServiceException msalEx)
            {
                #region Password Reset Exception Message
                // MsalServiceException derives from MsalException, so this catch has to come
                // before the general MSAL catch to be reached.
                if (!string.IsNullOrEmpty(msalEx.Message) && msalEx.Message.Contains("AADB2C90118"))
                {
                    try
                    {
                        // ChangePasswordAsync returns null after catching its own errors. In that
                        // case the processing call below clears the stored user state and null is
                        // returned.
                        result = await ChangePasswordAsync();
                        await ProcessAuthenticationResultAsync(result);
                        return result;
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex, new Dictionary<string, string> {
                            { "Category", "AuthenticationService" },
                            { "Type", "LoginAsync - Reset Password" },
                            { "Message", $"Error occurred during the login - while reseting password. {ex?.Message}" }
                        });
                    }
                }
                #endregion
                else if (!string.IsNullOrEmpty(msalEx.Message) && msalEx.Message.Contains("AADB2C90091"))
                {
                    // Do Nothing. Cancel button was used.
                }
                else
                {
                    Crashes.TrackError(msalEx, new Dictionary<string, string> {
                        { "Category", "AuthenticationService" },
                        { "Type", "LoginAsync - MsalServiceException" },
                        { "Message", $"Error occurred during the login - most likely a cancel. {msalEx?.Message}" }
                    });
                }
            }
            catch (MsalException ex)
            {
                #region Password Reset Exception Message
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Contains("AADB2C90118"))
                {
                    try
                    {
                        result = await ChangePasswordAsync();
                        await ProcessAuthenticationResultAsync(result);
                        return result;
                    }
                    catch (Exception ex2)
                    {
                        Crashes.TrackError(ex2, new Dictionary<string, string> {
                            { "Category", "AuthenticationService" },
                            { "Type", "LoginAsync - Reset Password" },
                            { "Message", $"Error occurred during the login - while reseting password. {ex2?.Message}" }
                        });
                    }
                }
                #endregion
                else if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Contains("AADB2C90091"))
                {
                    // Do Nothing. Cancel button was used.
                }
                else
                {
                    if (ex.ErrorCode != "authentication_canceled")
                    {
                        Crashes.TrackError(ex, new Dictionary<string, string> {
                            { "Category", "AuthenticationService" },
                            { "Type", "LoginAsync - MsalException" },
                            { "Message", $"Error occurred during the login. {ex?.Message}" }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", "AuthenticationService" },
                    { "Type", "LoginAsync - Exception" },
                    { "Message", $"UNIDENTIFIED ERROR during login: {ex?.Message}" }
                });
            }

            // Reached only after one of the catch blocks handled an exception without returning.
            return null;
        }

        /// <summary>
        /// Only the first cached account is tried. Any exception leaves the result null, so callers
        /// cannot tell "no account" from a failed silent request.
        /// </summary>
        public async Task<AuthenticationResult> SilentLoginAsync()
        {
            Init();

            AuthenticationResult result = null;

            try
            {
                var account = (await authClient.GetAccountsAsync()).FirstOrDefault();

                if (account != null)
                {
                    result = await authClient
                        .AcquireTokenSilent(_scopes, account)
                        .ExecuteAsync();

                    await ProcessAuthenticationResultAsync(result);
                }
            }
            catch (Exception ex)
            {
                // For this error message, every cached account is removed so the next LoginAsync
                // has no account and goes interactive.
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Contains("AADB2C90080"))
                {
                    try
                    {
                        var accounts = await authClient.GetAccountsAsync();
                        // The account list is re-queried after each removal until it is empty.
                        // Errors during this cleanup are ignored.
                        while (accounts.Any())
                        {
                            await authClient.RemoveAsync(accounts.FirstOrDefault());
                            accounts = await authClient.GetAccountsAsync();
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The reset-password policy replaces the client's default authority for this request only,
        /// and the prompt forces account selection. The result is not processed here; LoginAsync
        /// does that itself.
        /// </summary>
        public async Task<AuthenticationResult> ChangePasswordAsync()
        {
            Init();

            AuthenticationResult result = null;
            try
            {
                result = await authClient
                .AcquireTokenInteractive(_scopes)
                .WithParentActivityOrWindow(ParentWindow)
                .WithPrompt(Prompt.SelectAccount)
                .WithB2CAuthority(_authority + _resetPasswordPolicy)
                .ExecuteAsync();
            }
            catch (Exception ex)
            {
                // Every error is logged except one whose message contains AADB2C90091. Either way
                // the method returns null.
                if (string.IsNullOrEmpty(ex.Message) || !ex.Message.Contains("AADB2C90091"))
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Category", "AuthenticationService" },
                        { "Type", "ChangePasswordAsync - Exception" },
                        { "Message", $"Error changing password. {ex?.Message}" }
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// No exception is caught here, so a failure in any step stops the later ones and reaches
        /// the caller. The cached token and accounts are cleared before the local state is reset,
        /// the hub registration is removed, the main page is disposed, and listeners are notified.
        /// </summary>
        public async Task LogoutAsync()
        {
            Init();

            // Clear cached token
            TokenRefreshHandler.ClearCachedToken();

            var accounts = await authClient.GetAccountsAsync();
            while (accounts.Any())
            {
                await authClient.RemoveAsync(accounts.FirstOrDefault());
                accounts = await authClient.GetAccountsAsync();
            }

            await ProcessAuthenticationResultAsync(null);

            _notificationHubService.UnregisterUserWithHub();

            await NavigationService.DisposePageAsync(Application.Current.MainPage);

            // Send message to the app that the user has been logged out
            MessagingCenter.Send((IAuthenticationService)this, "UserLogout");

            await _bluetoothService.DisconnectFromAddedDevicesAsync();
        }

        /// <summary>
        /// A JWT has three dot-separated base64url parts, and index 1 is the claims payload. A
        /// token with no dot throws here, and ProcessAuthenticationResultAsync catches it.
        /// </summary>
        JObject ParseIdToken(string idToken)
        {
            // Get the piece with actual user info
            idToken = idToken.Split('.')[1];
            idToken = Base64UrlDecode(idToken);
            return JObject.Parse(idToken);
        }

        string Base64UrlDecode(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            // Pads to a multiple of four characters. A length of 10 gives (4 - 2) % 4 = 2 '='
            // characters, making 12, while a length of 8 gives (4 - 0) % 4 = 0 and no padding.
            s = s.PadRight(s.Length + (4 - s.Length % 4) % 4, '=');
            var byteArray = Convert.FromBase64String(s);
            var decoded = System.Text.Encoding.UTF8.GetString(byteArray, 0, byteArray.Count());
            return decoded;
        }
        #endregion Authentication Methods
    }
}
