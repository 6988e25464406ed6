/*
 * Lets a user whose email is not yet verified ask for a new verification email or retry the
 * sign-in. Both commands share one _isWorking flag and IsBusy, which are set only after a
 * connectivity check passes and cleared in finally, so only one call runs at a time. OnRetry
 * probes the API with GetUserOidAsync; on success it closes this page and calls
 * LoginViewModel.OpenUserAsync with the settings and notification hub services. Any exception from
 * either command goes to HandleErrorAsync, which shows either the server's own message or a
 * generic one.
 */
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
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Shown modally while the API refuses the user because the email is not verified. Retry asks
    /// the API again and, once it accepts the user, closes and ends the sign-in.
    /// </summary>
    public class VerifyEmailViewModel : ViewModelBase
    {
        #region Private fields
        private readonly ISettingsService _settingsService;
        private readonly INotificationHubService _notificationHubService;
        /// <summary>
        /// Shared by both commands, so a resend and a retry never run at the same time.
        /// </summary>
        private bool _isWorking;
        #endregion Private fields

        #region Constructors
        public VerifyEmailViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService, ISettingsService settingsService, INotificationHubService notificationHubService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.VerifyEmailTitle;
            _settingsService = settingsService;
            _notificationHubService = notificationHubService;
        }
        #endregion Constructors

        #region Public properties
        public ICommand ResendEmailCommand => new Command(OnResendEmail);

        public ICommand RetryCommand => new Command(OnRetry);
        #endregion Public properties

        #region Command methods
        private async void OnResendEmail()
        {
            // The busy check comes first and short-circuits, so a tap during a running call
            // returns without a connectivity check.
            if (_isWorking || !await CheckConnectivityAsync(true))
            {
                return;
            }
            _isWorking = true;
            IsBusy = true;
            try
            {
                await ValbevexApiClient.ResendVerificationEmailAsync(CultureInfo.CurrentCulture.ToString());
                // Shown only when the request returned without throwing.
                _dialogService.ShowToast(AppResources.VerificationEmailSent);
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex, nameof(OnResendEmail));
            }
            finally
            {
                IsBusy = false;
                _isWorking = false;
            }
        }

        private async void OnRetry()
        {
            if (_isWorking || !await CheckConnectivityAsync(true))
            {
                return;
            }
            _isWorking = true;
            IsBusy = true;
            try
            {
                // Answers 403 for as long as the email is not verified.
                await ValbevexApiClient.GetUserOidAsync(CultureInfo.CurrentCulture.ToString());
                // The page is closed before OpenUserAsync runs; if OpenUserAsync throws, the error
                // is still handled below, with this page already gone.
                await _navigationService.NavigateBackAsync();
                await LoginViewModel.OpenUserAsync(this, _settingsService, _notificationHubService);
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex, nameof(OnRetry));
            }
            finally
            {
                IsBusy = false;
                _isWorking = false;
            }
        }
        #endregion Command methods

        #region Private methods
        /// <summary>
        /// Shows exactly one dialog per failure: the server's message for 403 and 409, and
        /// otherwise the generic ErrorGettingUser text after the failure has been recorded.
        /// </summary>
        private async Task HandleErrorAsync(Exception exception, string type)
        {
            // 403 (still unverified) and 409 (already verified) carry a message for the user.
            if (exception is ApiException<JsonError> jsonError && (jsonError.StatusCode == 403 || jsonError.StatusCode == 409))
            {
                await _dialogService.ShowDialogAsync(jsonError.Result.Error.Message);
                return;
            }

            // The same data goes to either analytics or crash reporting, tagged with the name of
            // the command that failed.
            var data = new Dictionary<string, string> { { "Category", nameof(VerifyEmailViewModel) }, { "Type", type }, { "Message", $"{AppResources.ErrorGettingUser}. {exception.Message}" } };
            // A 401 is recorded as an analytics event rather than a crash, and the user then gets
            // the same generic dialog.
            if (exception is ApiException apiException && apiException.StatusCode == 401)
            {
                Analytics.TrackEvent("VerifyEmail Unauthorized", data);
            }
            else
            {
                Crashes.TrackError(exception, data);
            }
            await _dialogService.ShowDialogAsync(AppResources.ErrorGettingUser);
        }
        #endregion Private methods
    }
}
