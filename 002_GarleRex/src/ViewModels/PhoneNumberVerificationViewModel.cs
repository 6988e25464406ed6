/*
 * Lets the user pick SMS or VOICE and asks the server to send a verification code to their saved
 * IVR number, then opens the code page with the chosen channel. Two static helpers are shared with
 * the code page: SendCodeAsync sends a code and reports its own errors, returning only success or
 * failure, and LoadIvrSettingsAsync reads the IVR settings and maps them onto whichever page calls
 * it. Each command is guarded by a flag cleared in finally, so taps during a send are ignored.
 */
using AutoMapper;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Models;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Sends a verification code to the saved IVR phone number by the chosen channel, then opens
    /// the code page.
    /// </summary>
    public class PhoneNumberVerificationViewModel : ViewModelBase, Valbevex.Domain.Interfaces.IUserIvrSettings
    {
        #region Private fields

        /// <summary>
        /// Passed to LoadIvrSettingsAsync to copy the server's settings onto this page.
        /// </summary>
        private readonly IMapper _mapper;
        private string _phoneNumber;
        private string _countryCode;
        private bool _isVerified;
        /// <summary>
        /// Set to the first channel in the constructor, so a send works without the user making a
        /// choice.
        /// </summary>
        private ItemDto _selectedChannel;
        /// <summary>
        /// Held for the whole send, so a second tap before it ends does nothing.
        /// </summary>
        private bool _isSending;
        private bool _initialized;
        #endregion Private fields

        #region Public properties

        public ICommand SendCommand => new Command(OnSend);

        public ICommand CancelCommand => new Command(OnCancel);

        /// <summary>
        /// Built once in the constructor; the display text is localized, the value is not.
        /// </summary>
        public ObservableCollection<ItemDto> ChannelList { get; } = new ObservableCollection<ItemDto>();

        public ItemDto SelectedChannel
        {
            get { return _selectedChannel; }
            set { SetProperty(ref _selectedChannel, value); }
        }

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

        public PhoneNumberVerificationViewModel(INavigationService navigationService,
            IDialogService dialogService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService,
            IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.PhoneNumberVerificationTitle;
            _mapper = mapper;

            // The values are the channel names the server takes.
            ChannelList.Add(new ItemDto(AppResources.ChannelSms, "SMS"));
            ChannelList.Add(new ItemDto(AppResources.ChannelVoice, "VOICE"));
            // SMS is the first entry, so it is the default.
            SelectedChannel = ChannelList.First();
        }
        #endregion Constructors

        #region Command methods

        private async void OnCancel()
        {
            // Pops only this page.
            await _navigationService.NavigateBackAsync(1);
        }

        private async void OnSend()
        {
            if (_isSending)
            {
                return;
            }
            _isSending = true;

            try
            {
                if (!await CheckConnectivityAsync(true, false))
                {
                    return;
                }

                IsBusy = true;
                // A missing selection or a non-string value falls back to "SMS".
                var channel = SelectedChannel?.Value as string ?? "SMS";
                if (await SendCodeAsync(this, channel, nameof(OnSend)))
                {
                    // The code page gets the channel so it can send the code again.
                    await _navigationService.NavigateToAsync<PhoneNumberVerificationCodeViewModel>(channel);
                }
            }
            finally
            {
                IsBusy = false;
                _isSending = false;
            }
        }
        #endregion Command methods

        #region Public methods

        /// <summary>
        /// Asks the server to send a code to the user's IVR number by the channel (SMS or VOICE);
        /// the code page reuses it to send again. False when it failed; the error was shown.
        /// </summary>
        public static async Task<bool> SendCodeAsync(ViewModelBase vm, string channel, string type)
        {
            try
            {
                // True only when this call completes without throwing; nothing from the reply is
                // used.
                await vm.ValbevexApiClient.SendVerificationCodeAsync(App.UserOid, channel, CultureInfo.CurrentCulture.ToString());
                return true;
            }
            catch (ApiException<JsonError> apiException) when (apiException.StatusCode == 409)
            {
                // User message in validation JSON:
                await vm.DialogService.ShowDialogAsync(apiException.Result.Error.Message);
            }
            catch (Exception ex)
            {
                // The type argument names the calling command in the tracked error, so failures
                // from OnSend and OnResend can be told apart.
                vm.TrackApiError(ex, "SendVerificationCodeAsync", type, "Error sending verification code. ");
                await vm.DialogService.ShowDialogAsync(AppResources.ErrorSendingVerificationCode);
            }
            // Reached after either catch, by which point the user has already seen a dialog.
            return false;
        }

        /// <summary>
        /// Both verification pages show the user's IVR number: loads the IVR settings onto the page.
        /// </summary>
        public static async Task LoadIvrSettingsAsync(ViewModelBase vm, IMapper mapper)
        {
            try
            {
                // Without a connection nothing is loaded and the page keeps empty fields.
                if (!await vm.CheckConnectivityAsync(true, true))
                {
                    return;
                }

                // Set here rather than by the caller; the finally clears it on every path.
                vm.IsBusy = true;
                var dto = await vm.ValbevexApiClient.GetUserIvrSettingsAsync(App.UserOid, CultureInfo.CurrentCulture.ToString());
                if (dto != null)
                {
                    // Mapping to the caller's runtime type lets both pages use this helper; a null
                    // reply leaves the fields unchanged.
                    mapper.Map(dto, vm, typeof(UserIvrSettingsDto), vm.GetType());
                }
            }
            catch (Exception ex)
            {
                // The type recorded is "InitializeAsync" for both callers.
                vm.TrackApiError(ex, "GetUserIvrSettingsAsync", "InitializeAsync", "Error getting settings. ");
                await vm.DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            finally
            {
                vm.IsBusy = false;
            }
        }

        #endregion Public methods

        #region Base Overrides

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;

            // Loaded once; later InitializeAsync calls return at once.
            await LoadIvrSettingsAsync(this, _mapper);
        }
        #endregion Base Overrides
    }
}
