/*
 * Loads and saves a user's IVR phone settings: a country from a fixed Canada/US list, a phone
 * number and a verified flag. InitializeAsync runs once per instance. It fetches the settings
 * through the API client and maps them onto this view model, which also serves as the mapping
 * source when saving. OnSave compares the edited values with the baseline and calls the update
 * endpoint only when something changed or the number is still unverified. A saved non-empty number
 * then opens the phone verification screen, while the other successful paths refresh user details
 * and go back one page. API failures are logged to App Center and reported in a dialog.
 */
using Acr.UserDialogs;
using AutoMapper;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Models;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Validations;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    public class SettingsIvrViewModel : ViewModelBase, Valbevex.Domain.Interfaces.IUserIvrSettings
    {
        #region Private fields

        private readonly ISettingsService _settingsService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Number as last assigned through PhoneNumber, which is the baseline. OnSave compares the
        /// edited validatable value against it to tell whether the user changed the number.
        /// </summary>
        private string _phoneNumberOriginal;
        private ItemDto _selectedCountry;
        private string _countryCode;
        private bool _isVerified;
        /// <summary>
        /// Set while OnSave runs, so a second tap during its awaits returns at once. It is cleared
        /// in finally on every exit, including the early returns.
        /// </summary>
        private bool _isSaving;
        /// <summary>
        /// Set before loading starts, so InitializeAsync fetches at most once per instance, even
        /// when that first attempt fails or finds no connectivity.
        /// </summary>
        private bool _initialized;
        #endregion Private fields

        #region Public properties

        public ICommand SaveCommand => new Command(OnSave);

        public ICommand CancelCommand => new Command(OnCancel);

        public ObservableCollection<ItemDto> CountryList { get; set; } = new ObservableCollection<ItemDto>();

        #endregion Public properties

        #region Constructors

        public SettingsIvrViewModel(INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService,
            IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.SettingsIvrTitle;
            _settingsService = settingsService;
            _mapper = mapper;

            // The values are the two-letter codes compared with CountryCode. Canada is added
            // first, so it is the fallback selection when a loaded code matches neither entry.
            CountryList.Add(new ItemDto(AppResources.Canada, "CA"));
            CountryList.Add(new ItemDto(AppResources.US, "US"));
        }

        #endregion Constructors

        #region Command Methods
        private async void OnCancel()
        {
            await _navigationService.NavigateBackAsync(1);
        }
        #endregion Command Methods

        #region Public methods

        /// <summary>
        /// No validation rules are registered for this screen's fields here.
        /// </summary>
        protected override void AddValidations()
        {
        }

        #endregion Public methods

        #region Public interface properties

        private ValidatableObject<String> _phoneNumber = new ValidatableObject<String>();
        public ValidatableObject<String> PhoneNumberValidatable
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        public String PhoneNumber
        {
            get { return _phoneNumberOriginal; }
            // Writes both the baseline and the editable value. Right after this setter runs the
            // two match, so OnSave sees no phone change until the user edits
            // PhoneNumberValidatable.
            set { _phoneNumberOriginal = PhoneNumberValidatable.Value = value; }
        }

        public ItemDto SelectedCountry
        {
            get { return _selectedCountry; }
            set { SetProperty(ref _selectedCountry, value); }
        }

        public string CountryCode
        {
            get { return _countryCode; }
            set { SetProperty(ref _countryCode, value); }
        }

        public Boolean IsVerified
        {
            get { return _isVerified; }
            set { SetProperty(ref _isVerified, value); }
        }
        #endregion Public interface properties

        #region Command methods

        private async void OnSave()
        {
            if (_isSaving)
            {
                return;
            }
            _isSaving = true;

            try
            {
                // Returns when CheckConnectivityAsync reports false; finally still resets IsBusy
                // and _isSaving.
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

                // Example: if the number is verified, CountryCode is CA, CA is still selected and
                // the number is unedited, the API call is skipped and only the refresh and back
                // navigation run. Changing the number or the country, or having an unverified
                // number, sends an update.
                if (IsVerified == false || CountryCode != SelectedCountry.Value as string || _phoneNumber.Value != _phoneNumberOriginal)
                {
                    var userOid = App.UserOid;

                    // Map in 'this' UI values and add untouched 'validated' values.
                    var dto = _mapper.Map<UserIvrSettingsDto>(this);
                    // The mapper output is overwritten with the picker code and the edited text,
                    // and the flag is forced to false, so a saved change always starts out
                    // unverified.
                    dto.CountryCode = SelectedCountry.Value as string;
                    dto.PhoneNumber = PhoneNumberValidatable.Value;
                    dto.IsVerified = false;

                    await ValbevexApiClient.UpdateUserIvrSettingsAsync(userOid, CultureInfo.CurrentCulture.ToString(), dto);

                    // If the number was emptied, verification is skipped and control falls through
                    // to the refresh and back navigation below.
                    if (!string.IsNullOrEmpty(dto.PhoneNumber))
                    {
                        // Need verification? go ahead and redirect...
                        await _navigationService.NavigateToAsync<PhoneNumberVerificationViewModel>();
                        // Returning here skips GetUserDetailsAsync and the back navigation,
                        // leaving this page for the verification screen.
                        return;
                    }
                }

                // Update the menu items to remove IVR if no longer a pro:
                await GetUserDetailsAsync();

                // Back to Settings:
                await _navigationService.NavigateBackAsync(1);
            }
            catch (ApiException<JsonError> apiException)
            {
                // A 409 response carries a user-facing message in its JSON body. That message is
                // shown as is, and no crash report is sent.
                if (apiException.StatusCode == 409)
                {
                    // User message in validation JSON:
                    await DialogService.ShowDialogAsync(apiException.Result.Error.Message);
                    return;
                }

                Crashes.TrackError(apiException, new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving IVR settings. " + apiException.Message } });

                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            catch (ApiException apiException)
            {
                // A 401 response is recorded as an analytics event instead of a crash report. Both
                // branches then show the same save-error dialog.
                if (apiException.StatusCode == 401)
                {
                    Analytics.TrackEvent("UpdateUserIvrSettingsAsync Unauthorized", new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving IVR settings. " + apiException.Message } });
                }
                else
                {
                    Crashes.TrackError(apiException, new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving IVR settings. " + apiException.Message } });
                }

                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "OnSave" }, { "Message", $"{AppResources.ErrorDuringUpdateUserSettings}. {ex.Message}" } });
                await _dialogService.ShowDialogAsync(AppResources.ErrorDuringUpdateUserSettings);
            }
            finally
            {
                IsBusy = false;
                _isSaving = false;
            }
        }

        #endregion Command methods

        #region Base Overrides

        /// <summary>
        /// The null check leaves the properties at their defaults and SelectedCountry unset when
        /// the API returns no settings.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;

            try
            {
                if (!await CheckConnectivityAsync(true, true))
                {
                    return;
                }

                IsBusy = true;
                var dto = await ValbevexApiClient.GetUserIvrSettingsAsync(App.UserOid, CultureInfo.CurrentCulture.ToString());
                if (dto != null)
                {
                    _mapper.Map(dto, this);

                    // Selects the entry whose code equals the mapped CountryCode. For example,
                    // "US" picks the US entry, while a null or unlisted code falls back to Canada,
                    // the first entry.
                    SelectedCountry = CountryList.FirstOrDefault(i => (i.Value as string) == CountryCode) ?? CountryList.First();
                }
            }
            catch (ApiException apiException)
            {
                if (apiException.StatusCode == 401)
                {
                    Analytics.TrackEvent("GetUserIvrSettingsAsync Unauthorized", new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + apiException.Message } });
                }
                else
                {
                    Crashes.TrackError(apiException, new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + apiException.Message } });
                }

                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsIvrViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + ex.Message } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion Base Overrides
    }
}
