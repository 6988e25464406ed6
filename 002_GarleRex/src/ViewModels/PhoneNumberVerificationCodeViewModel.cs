/*
 * Verifies the code sent to the user's IVR phone number. On start it takes the send channel from
 * the navigation data and loads the IVR settings through
 * PhoneNumberVerificationViewModel.LoadIvrSettingsAsync, which maps them onto this page's
 * PhoneNumber, CountryCode and IsVerified. Verify checks the form, sends the trimmed code,
 * refreshes the user details on approval and pops three pages; Resend reuses SendCodeAsync with
 * the same channel. One flag keeps Verify and Resend from overlapping.
 */
using AutoMapper;
using Valbevex.Domain;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Models;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Validations;
using GarleRex.ViewModels.Base;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Checks the code the user received; an approved code marks the IVR number verified and goes
    /// back to the settings menu.
    /// </summary>
    public class PhoneNumberVerificationCodeViewModel : ViewModelBase, Valbevex.Domain.Interfaces.IUserIvrSettings
    {
        #region Private fields

        private readonly IMapper _mapper;
        private string _phoneNumber;
        private string _countryCode;
        private bool _isVerified;
        /// <summary>
        /// Null when the page was opened without a string; Resend then falls back to "SMS".
        /// </summary>
        private string _channel;
        /// <summary>
        /// Shared by Verify and Resend, so a tap on either while the other runs is ignored.
        /// </summary>
        private bool _isVerifying;
        private bool _initialized;
        /// <summary>
        /// Holds the typed code together with the rule added in AddValidations.
        /// </summary>
        private ValidatableObject<string> _verificationCode = new ValidatableObject<string>();
        #endregion Private fields

        #region Public properties

        public ICommand VerifyCommand => new Command(OnVerify);

        public ICommand ResendCommand => new Command(OnResend);

        public ICommand CancelCommand => new Command(OnCancel);

        public ValidatableObject<string> VerificationCodeValidatable
        {
            get { return _verificationCode; }
            set { SetProperty(ref _verificationCode, value); }
        }

        /// <summary>
        /// This and the next two properties are filled by the mapper from the server's IVR
        /// settings.
        /// </summary>
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        public string CountryCode
        {
            get { return _countryCode; }
            set { SetProperty(ref _countryCode, value); }
        }

        public bool IsVerified
        {
            get { return _isVerified; }
            set { SetProperty(ref _isVerified, value); }
        }
        #endregion Public properties

        #region Constructors

        public PhoneNumberVerificationCodeViewModel(INavigationService navigationService,
            IDialogService dialogService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService,
            IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.PhoneNumberVerificationCodeTitle;
            _mapper = mapper;
        }

        protected override void AddValidations()
        {
            // The only rule: an empty code fails with a "required" message.
            VerificationCodeValidatable.Validations.Add(
                new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.VerificationCode} {AppResources.IsRequired}." });
        }
        #endregion Constructors

        #region Command methods

        private async void OnCancel()
        {
            await _navigationService.NavigateBackAsync(1);
        }

        private async void OnVerify()
        {
            // Set before the first await, and the finally clears it, so an early return also frees
            // the page.
            if (_isVerifying)
            {
                return;
            }
            _isVerifying = true;

            try
            {
                // Checked before the form, so without a connection nothing else runs.
                if (!await CheckConnectivityAsync(true, false))
                {
                    return;
                }

                if (!Validate())
                {
                    await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
                    return;
                }

                IsBusy = true;
                // Trim removes spaces typed or pasted around the code.
                var result = await ValbevexApiClient.ProcessVerificationCodeAsync(App.UserOid, VerificationCodeValidatable.Value.Trim(), CultureInfo.CurrentCulture.ToString());
                // A null result counts as denied, like any status other than Approved.
                if (result?.Status != PhoneVerificationStatus.Approved)
                {
                    await _dialogService.ShowDialogAsync(AppResources.VerificationCodeDenied);
                    return;
                }

                // Runs before the pop, so the refresh finishes while this page is still on the
                // stack.
                await GetUserDetailsAsync();

                // Back to Settings: this page, the channel page and the IVR page.
                await _navigationService.NavigateBackAsync(3);
            }
            catch (ApiException<JsonError> apiException) when (apiException.StatusCode == 409)
            {
                // User message in validation JSON:
                await DialogService.ShowDialogAsync(apiException.Result.Error.Message);
            }
            catch (Exception ex)
            {
                // Any other failure is tracked under this command's name and a generic message is
                // shown.
                TrackApiError(ex, "ProcessVerificationCodeAsync", nameof(OnVerify), "Error checking verification code. ");
                await DialogService.ShowDialogAsync(AppResources.ErrorVerifyingCode);
            }
            finally
            {
                // Both are cleared in finally, so a failed or early-returned attempt leaves the
                // page usable.
                IsBusy = false;
                _isVerifying = false;
            }
        }

        private async void OnResend()
        {
            if (_isVerifying)
            {
                return;
            }
            _isVerifying = true;

            try
            {
                if (!await CheckConnectivityAsync(true, false))
                {
                    return;
                }

                IsBusy = true;
                // SendCodeAsync shows its own error dialog, so only success needs feedback here.
                if (await PhoneNumberVerificationViewModel.SendCodeAsync(this, _channel ?? "SMS", nameof(OnResend)))
                {
                    _dialogService.ShowToast(AppResources.VerificationCodeSent);
                }
            }
            finally
            {
                IsBusy = false;
                _isVerifying = false;
            }
        }
        #endregion Command methods

        #region Base Overrides

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            // The "as" cast gives null for any other data, including none.
            _channel = data as string;

            // Runs on the first initialization only; the loaded settings fill the shown number.
            await PhoneNumberVerificationViewModel.LoadIvrSettingsAsync(this, _mapper);
        }
        #endregion Base Overrides
    }
}
