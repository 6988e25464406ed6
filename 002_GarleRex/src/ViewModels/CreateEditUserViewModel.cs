/*
 * Holds the profile form in two modes fixed at construction: creating when no user oid is stored,
 * editing otherwise. InitializeAsync loads the countries and either the stored user or a draft
 * built from the sign-in name and email, maps it onto this view model, and selects the matching
 * country. Selecting a country loads its regions and keeps the current region if the new list
 * holds it. OnSave validates, maps back to UserDto and either edits or creates. After creating it
 * closes the form and continues the sign-in through LoginViewModel.OpenUserAsync. Server errors
 * 409 and 422 show the server's message, and other failures are logged and reported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Validations;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Valbevex.Domain;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Models;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The profile form. Without a stored user oid it creates the profile (opened modally after a
    /// sign-in the API does not know), otherwise it edits it (the menu's Profile). Properties carry
    /// UserDto's names, as AutoMapperProfile maps them both ways.
    /// </summary>
    public class CreateEditUserViewModel : ViewModelBase
    {
        #region Private fields
        /// <summary>
        /// Decides the mode in the constructor from the stored oid, and is passed to
        /// LoginViewModel.OpenUserAsync after a profile is created.
        /// </summary>
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Used only after creating, where it is passed on to LoginViewModel.OpenUserAsync.
        /// </summary>
        private readonly INotificationHubService _notificationHubService;
        private readonly IMapper _mapper;
        private readonly IMediaViewerService _mediaViewerService;
        /// <summary>
        /// Starts at today; a new profile's draft copies this value, so the date picker never
        /// starts empty.
        /// </summary>
        private DateTime _dateOfBirth = DateTime.Today;
        /// <summary>
        /// The codes travel with the DTO, while the selected items are the picker entries; the
        /// setters below keep the two in step.
        /// </summary>
        private string _countryCode;
        private string _regionCode;
        private ItemDto _selectedCountry;
        private ItemDto _selectedRegion;
        /// <summary>
        /// Makes InitializeAsync load only once per instance.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Raised during a save so a second tap is ignored until the finally block lowers it.
        /// </summary>
        private bool _isSaving;
        #endregion Private fields

        #region Constructors
        public CreateEditUserViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService, ISettingsService settingsService, INotificationHubService notificationHubService,
            IMapper mapper, IMediaViewerService mediaViewerService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuProfile;
            _settingsService = settingsService;
            _notificationHubService = notificationHubService;
            _mapper = mapper;
            _mediaViewerService = mediaViewerService;
            // Guid.Empty means no user oid is stored yet, so the form creates a profile. This
            // value is read-only and decided once, here.
            IsEditing = settingsService.GetUserOid() != Guid.Empty;
        }
        #endregion Constructors

        #region Public properties
        public ICommand SaveCommand => new Command(OnSave);

        public ICommand CancelCommand => new Command(OnCancel);

        public ICommand ProfileImageCommand => new Command(OnProfileImage);

        /// <summary>False while creating: the photo needs an existing profile.</summary>
        public bool IsEditing { get; }

        public ObservableCollection<ItemDto> CountryList { get; } = new ObservableCollection<ItemDto>();

        public ObservableCollection<ItemDto> RegionList { get; } = new ObservableCollection<ItemDto>();

        public ItemDto SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                // Acts only when the value really changed and is not null. Clearing the selection
                // therefore keeps the old CountryCode and does not reload regions.
                if (SetProperty(ref _selectedCountry, value) && value != null)
                {
                    // A Value that is not a string gives a null code, and the regions are then
                    // requested with null.
                    CountryCode = value.Value as string;
                    LoadRegions();
                }
            }
        }

        public ItemDto SelectedRegion
        {
            get => _selectedRegion;
            set
            {
                SetProperty(ref _selectedRegion, value);
                // Unlike the country, a null selection clears RegionCode. LoadRegions relies on
                // this to drop a region the new country does not have.
                RegionCode = value?.Value as string;
            }
        }
        #endregion Public properties

        #region UserDto properties
        public ValidatableObject<string> FirstName { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> LastName { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> Email { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> AddressLine1 { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> AddressLine2 { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> City { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> ZipPostalCode { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> MobileNumber { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> HomeNumber { get; set; } = new ValidatableObject<string>();

        public DateTime DateOfBirth
        {
            get => _dateOfBirth;
            set => SetProperty(ref _dateOfBirth, value);
        }

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public string RegionCode
        {
            get => _regionCode;
            set => SetProperty(ref _regionCode, value);
        }
        #endregion UserDto properties

        #region Validation
        /// <summary>
        /// Only the names and email are required; address, phone and date of birth are optional.
        /// </summary>
        protected override void AddValidations()
        {
            FirstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.FirstName} {AppResources.IsRequired}." });
            LastName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.LastName} {AppResources.IsRequired}." });
            Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.Email} {AppResources.IsRequired}." });
        }
        #endregion Validation

        #region Command methods
        /// <summary>
        /// The flow is: guard, connectivity, validation, then the API call in the chosen mode. The
        /// finally block resets the state on every path, including the early returns.
        /// </summary>
        private async void OnSave()
        {
            if (_isSaving)
            {
                return;
            }
            _isSaving = true;

            try
            {
                // When offline the method returns early; the finally block still lowers the guard.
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
                // The current culture name, for example "en-US", is sent with each request.
                var culture = CultureInfo.CurrentCulture.ToString();
                var dto = _mapper.Map<UserDto>(this);

                if (IsEditing)
                {
                    // The answer is broadcast as it is, without asking for the details again.
                    await GetUserDetailsAsync(await ValbevexApiClient.UserEditAsync(App.UserOid, culture, dto));
                    await _navigationService.NavigateBackAsync();
                }
                else
                {
                    // A new profile has no oid yet, so only the culture and the DTO are sent.
                    await ValbevexApiClient.UserCreateAsync(culture, dto);
                    // Closes the modal form before the sign-in ends on the login page beneath.
                    await _navigationService.NavigateBackAsync();
                    // OpenUserAsync runs after the form has closed, so any page it opens is not
                    // stacked under the modal.
                    await LoginViewModel.OpenUserAsync(this, _settingsService, _notificationHubService);
                }
            }
            catch (ApiException<JsonError> ex) when (ex.StatusCode == 409)
            {
                // A 409 answer carries a JsonError whose message is shown to the user as it is.
                await _dialogService.ShowDialogAsync(ex.Result.Error.Message);
            }
            catch (ApiException ex) when (ex.StatusCode == 422)
            {
                // A 422 body is read as an UnprocessableEntityError, and its message is shown.
                await _dialogService.ShowDialogAsync(JsonConvert.DeserializeObject<UnprocessableEntityError>(ex.Response).Message);
            }
            catch (ApiException ex)
            {
                var data = new Dictionary<string, string> { { "Category", nameof(CreateEditUserViewModel) }, { "Type", nameof(OnSave) }, { "Message", $"{AppResources.ErrorSavingUser}. {ex.Message}" } };
                // A 401 is recorded as an analytics event, while other API errors are recorded as
                // crashes; both show the same dialog.
                if (ex.StatusCode == 401)
                {
                    Analytics.TrackEvent(IsEditing ? "UserEditAsync Unauthorized" : "UserCreateAsync Unauthorized", data);
                }
                else
                {
                    Crashes.TrackError(ex, data);
                }
                await _dialogService.ShowDialogAsync(AppResources.ErrorSavingUser);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(CreateEditUserViewModel) }, { "Type", nameof(OnSave) }, { "Message", $"{AppResources.ErrorSavingUser}. {ex.Message}" } });
                await _dialogService.ShowDialogAsync(AppResources.ErrorSavingUser);
            }
            finally
            {
                IsBusy = false;
                _isSaving = false;
            }
        }

        private async void OnCancel()
        {
            await _navigationService.NavigateBackAsync();
        }

        private async void OnProfileImage()
        {
            if (await CheckConnectivityAsync(true))
            {
                await _mediaViewerService.SelectAndUploadMediaAsync(this, App.UserOid, MediaCategory.ProfileImage);
            }
        }
        #endregion Command methods

        #region Private methods
        /// <summary>
        /// Fills the region picker for the chosen country and keeps the region when the new list
        /// holds it.
        /// </summary>
        private async void LoadRegions()
        {
            // Captured before the await because the SelectedRegion setter below replaces
            // RegionCode. The comparison must use the code held when the country was chosen,
            // whether from the mapped user or from an earlier pick.
            var regionCode = RegionCode;
            try
            {
                var regions = await ValbevexApiClient.GetRegionsAsync(CountryCode, CultureInfo.CurrentCulture.ToString());
                Device.BeginInvokeOnMainThread(() =>
                {
                    RegionList.Clear();
                    foreach (var region in regions)
                    {
                        RegionList.Add(region);
                    }
                    // If the region held before is in the new list it stays selected. Otherwise
                    // null is selected, which also clears RegionCode.
                    SelectedRegion = RegionList.FirstOrDefault(r => r.Value as string == regionCode);
                });
            }
            catch (Exception ex)
            {
                // A failure is logged; the region list keeps its earlier entries.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(CreateEditUserViewModel) }, { "Type", nameof(LoadRegions) }, { "Message", ex.Message } });
            }
        }
        #endregion Private methods

        #region Base Overrides
        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;

            // When offline nothing is loaded, and the form stays at its defaults.
            if (!await CheckConnectivityAsync(true, true))
            {
                return;
            }

            IsBusy = true;
            try
            {
                var culture = CultureInfo.CurrentCulture.ToString();
                // Countries are fetched first, so the user's CountryCode can be matched against
                // them below.
                var countries = await ValbevexApiClient.GetCountriesAsync(culture);
                UserDto user;
                if (IsEditing)
                {
                    user = await ValbevexApiClient.GetUserAsync(App.UserOid, culture);
                }
                else
                {
                    // A new profile starts from what the sign-in knows.
                    var names = AuthenticationService.GetAuthenticationName().Split(' ', 2);
                    // Split(' ', 2) cuts at the first space: "Ann Marie Lee" gives FirstName "Ann"
                    // and LastName "Marie Lee". A single word leaves LastName null through
                    // ElementAtOrDefault.
                    user = new UserDto { Email = AuthenticationService.GetAuthenticationEmail(), FirstName = names[0], LastName = names.ElementAtOrDefault(1), DateOfBirth = DateOfBirth };
                }
                // Maps into this existing instance, filling the fields and setting CountryCode and
                // RegionCode before any picker entry is selected.
                _mapper.Map(user, this);

                Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (var country in countries)
                    {
                        CountryList.Add(country);
                    }
                    // A match runs the SelectedCountry setter, which loads that country's regions;
                    // the RegionCode mapped above is then kept if that country has the region.
                    SelectedCountry = CountryList.FirstOrDefault(c => c.Value as string == CountryCode);
                });
            }
            catch (ApiException ex)
            {
                var properties = new Dictionary<string, string> { { "Category", nameof(CreateEditUserViewModel) }, { "Type", nameof(InitializeAsync) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } };
                // Same split as in OnSave: a 401 is recorded as an analytics event, and any other
                // API error as a crash.
                if (ex.StatusCode == 401)
                {
                    Analytics.TrackEvent("GetUserAsync Unauthorized", properties);
                }
                else
                {
                    Crashes.TrackError(ex, properties);
                }
                await _dialogService.ShowDialogAsync(AppResources.ErrorGettingUser);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(CreateEditUserViewModel) }, { "Type", nameof(InitializeAsync) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } });
                await _dialogService.ShowDialogAsync(AppResources.ErrorGettingUser);
            }
            finally
            {
                // Cleared on every path once loading ends, including after a failure dialog.
                IsBusy = false;
            }
        }
        #endregion Base Overrides
    }
}
