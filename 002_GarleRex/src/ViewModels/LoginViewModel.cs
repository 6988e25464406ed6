using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Valbevex.Domain.Errors;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The sign-in page. After signing in, the API decides what opens: the main tabs, the new
    /// profile form (no profile yet) or the email verification page (email not verified).
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        #region Private fields
        private readonly ISettingsService _settingsService;
        private readonly INotificationHubService _notificationHubService;
        private bool _showLogin = true;
        private bool _isLoggingIn;
        #endregion Private fields

        #region Constructors
        public LoginViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService, ISettingsService settingsService, INotificationHubService notificationHubService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            _settingsService = settingsService;
            _notificationHubService = notificationHubService;
        }
        #endregion Constructors

        #region Public properties
        public ICommand LoginCommand => new Command(OnLogin);

        public ICommand WhatIsValbevexCommand => new Command(OnWhatIsValbevex);

        public bool ShowLogin
        {
            get => _showLogin;
            set => SetProperty(ref _showLogin, value);
        }
        #endregion Public properties

        #region Command methods
        private async void OnLogin()
        {
            if (_isLoggingIn)
            {
                return;
            }
            _isLoggingIn = true;
            ShowLogin = false;
            IsBusy = true;

            try
            {
                // A null result is a cancelled or failed sign-in: the page stays as it is.
                if (await CheckConnectivityAsync(true) && await AuthenticationService.LoginAsync() != null)
                {
                    await OpenUserAsync(this, _settingsService, _notificationHubService);
                }
            }
            finally
            {
                IsBusy = false;
                ShowLogin = true;
                _isLoggingIn = false;
            }
        }

        private async void OnWhatIsValbevex()
        {
            try
            {
                await Browser.OpenAsync(PCLAppConfig.ConfigurationManager.AppSettings["WhatIsValbevexUrl"]);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(LoginViewModel) }, { "Type", nameof(OnWhatIsValbevex) }, { "Message", ex.Message } });
            }
        }
        #endregion Command methods

        #region Public methods
        /// <summary>
        /// Ends a sign-in: stores the user's oid, publishes the user's details, registers with the
        /// push hub and opens the main tabs. Without a profile (404) the profile form opens, with an
        /// unverified email (403) the verification page. Static so the profile form and the
        /// verification page end the same way. Returns true when the main tabs opened.
        /// </summary>
        public static async Task<bool> OpenUserAsync(ViewModelBase viewModel, ISettingsService settingsService, INotificationHubService notificationHubService)
        {
            try
            {
                var oid = await viewModel.ValbevexApiClient.GetUserOidAsync(CultureInfo.CurrentCulture.ToString());
                settingsService.SetUserOid(oid);
                await viewModel.GetUserDetailsAsync();
                notificationHubService.RegisterUserWithHub();
                await viewModel.NavigationService.NavigateToAsync<MasterDetailViewModel>();
                return true;
            }
            catch (ApiException<JsonError> ex) when (ex.StatusCode == 404)
            {
                // A 404 means the user does not exist yet.
                await viewModel.NavigationService.NavigateToCreateUserAsync(viewModel, true);
            }
            catch (ApiException<JsonError> ex) when (ex.StatusCode == 403)
            {
                await viewModel.NavigationService.NavigateToVerifyEmailAsync(viewModel, true);
            }
            catch (ApiException ex)
            {
                var data = new Dictionary<string, string> { { "Category", nameof(LoginViewModel) }, { "Type", nameof(OpenUserAsync) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } };
                if (ex.StatusCode == 401)
                {
                    Analytics.TrackEvent("GetUserOidAsync Unauthorized", data);
                }
                else
                {
                    Crashes.TrackError(ex, data);
                }
                await viewModel.DialogService.ShowDialogAsync(AppResources.ErrorGettingUser);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(LoginViewModel) }, { "Type", nameof(OpenUserAsync) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } });
                await viewModel.DialogService.ShowDialogAsync(AppResources.ErrorGettingUser);
            }
            return false;
        }
        #endregion Public methods
    }
}
