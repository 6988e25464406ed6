/*
 * Backs a settings page where the user picks up to two daily check times, the weekdays they apply
 * to and one of eight fixed time zones, then saves them through the API client. The constructor
 * fills the time-zone list and preselects a zone from the device's standard UTC offset.
 * InitializeAsync then loads the saved settings once, maps them onto the bindable properties with
 * AutoMapper, splits the day mask into seven switches and selects the saved zone when it matches.
 * OnSave runs the reverse path: it maps to a DTO, checks the order and spacing of the times, packs
 * the switches into a mask, sends the update, refreshes user details and navigates back. IsBusy is
 * raised around both network paths, and the _isSaving and _initialized flags block repeated saves
 * and loads.
 */
using AutoMapper;
using Valbevex.Domain;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Helpers;
using Valbevex.Domain.Interfaces;
using Valbevex.Domain.Models;
using GarleRex.Resources;
using GarleRex.Services;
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

namespace GarleRex.ViewModels {
    public class SettingsWellnessCheckViewModel : ViewModelBase, IUserWellnessCheckSettings {
        private readonly ISettingsService _settingsService;
        private readonly IMapper _mapper;
        private int _selectedDays;
        private TimeSpan? _checkTime1;
        private TimeSpan? _checkTime2;
        private TimeSpan? _alternateCheckTime1;
        private TimeSpan? _alternateCheckTime2;
        private string _timeZoneId;
        private ItemDto _selectedTimeZone;
        private bool _hasCheckTime1;
        private bool _hasCheckTime2;
        private bool _monday;
        private bool _tuesday;
        private bool _wednesday;
        private bool _thursday;
        private bool _friday;
        private bool _saturday;
        private bool _sunday;
        /// <summary>
        /// Stays set for the whole of OnSave, early returns included, so a second tap while a save
        /// is running is ignored; the finally block clears it.
        /// </summary>
        private bool _isSaving;
        /// <summary>
        /// Set before the connectivity check, so InitializeAsync loads at most once per instance,
        /// even when that first attempt finds no connection or fails.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Each read builds a new Command bound to its handler; the clear and set commands receive
        /// the bound TimePicker as their parameter.
        /// </summary>
        public ICommand SaveCommand => new Command(OnSave);
        public ICommand CancelCommand => new Command(OnCancel);
        public ICommand ClearCheckTime1Command => new Command<object>(OnClearCheckTime1);
        public ICommand ClearCheckTime2Command => new Command<object>(OnClearCheckTime2);
        public ICommand SetCheckTime1Command => new Command<object>(OnSetCheckTime1);
        public ICommand SetCheckTime2Command => new Command<object>(OnSetCheckTime2);
        /// <summary>
        /// Filled once in a fixed order, and LoadTimeZones picks the default by index, so
        /// reordering the adds changes which zone each offset selects.
        /// </summary>
        public ObservableCollection<ItemDto> TimeZoneList { get; set; } = new ObservableCollection<ItemDto>();

        public SettingsWellnessCheckViewModel(INavigationService navigationService, IDialogService dialogService,
            ISettingsService settingsService, IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService, IMapper mapper) : base(navigationService, dialogService,
            valbevexApiClientService, authenticationService) {
            Title = AppResources.SettingsWellnessCheckTitle;
            _settingsService = settingsService;
            _mapper = mapper;
            // Runs before InitializeAsync, so the list exists when the saved zone is matched
            // against it and a default zone is selected even if loading fails.
            LoadTimeZones();
        }

        /// <summary>
        /// Day bitmask. OnSave does not send this value; it overwrites the DTO's mask with GetDays,
        /// built from the seven switches.
        /// </summary>
        public int SelectedDays {
            get => _selectedDays;
            set => SetProperty(ref _selectedDays, value);
        }

        public TimeSpan? CheckTime1 {
            get => _checkTime1;
            set {
                SetProperty(ref _checkTime1, value);
                // Keeps HasCheckTime1 in step with the value, so setting the time to null also
                // clears the flag.
                HasCheckTime1 = value.HasValue;
            }
        }

        public TimeSpan? CheckTime2 {
            get => _checkTime2;
            set {
                // Same pairing as CheckTime1, but the flag is updated before the value's own
                // change notification.
                HasCheckTime2 = value.HasValue;
                SetProperty(ref _checkTime2, value);
            }
        }

        public TimeSpan? AlternateCheckTime1 {
            get => _alternateCheckTime1;
            set => SetProperty(ref _alternateCheckTime1, value);
        }

        public TimeSpan? AlternateCheckTime2 {
            get => _alternateCheckTime2;
            set => SetProperty(ref _alternateCheckTime2, value);
        }

        public string TimeZoneId {
            get => _timeZoneId;
            set => SetProperty(ref _timeZoneId, value);
        }

        public ItemDto SelectedTimeZone {
            get => _selectedTimeZone;
            set => SetProperty(ref _selectedTimeZone, value);
        }

        /// <summary>
        /// Can be true while CheckTime1 is still null, because OnSetCheckTime1 raises it before the
        /// user has picked a time.
        /// </summary>
        public bool HasCheckTime1 {
            get => _hasCheckTime1;
            set => SetProperty(ref _hasCheckTime1, value);
        }

        public bool HasCheckTime2 {
            get => _hasCheckTime2;
            set => SetProperty(ref _hasCheckTime2, value);
        }

        public bool Monday {
            get => _monday;
            set => SetProperty(ref _monday, value);
        }

        public bool Tuesday {
            get => _tuesday;
            set => SetProperty(ref _tuesday, value);
        }

        public bool Wednesday {
            get => _wednesday;
            set => SetProperty(ref _wednesday, value);
        }

        public bool Thursday {
            get => _thursday;
            set => SetProperty(ref _thursday, value);
        }

        public bool Friday {
            get => _friday;
            set => SetProperty(ref _friday, value);
        }

        public bool Saturday {
            get => _saturday;
            set => SetProperty(ref _saturday, value);
        }

        public bool Sunday {
            get => _sunday;
            set => SetProperty(ref _sunday, value);
        }

        private async void OnCancel() {
            // Goes back one page without calling the API.
            await _navigationService.NavigateBackAsync(1);
        }

        private void OnClearCheckTime1(object timePicker) {
            // Goes through the property setter, so HasCheckTime1 drops to false as well.
            CheckTime1 = null;            
        }

        private void OnClearCheckTime2(object timePicker) {
            CheckTime2 = null;            
        }

        private void OnSetCheckTime1(object timePicker) {
            // Raises the flag without giving a time, then focuses the picker only if the parameter
            // is a TimePicker; any other parameter is ignored.
            HasCheckTime1 = true;
            (timePicker as TimePicker)?.Focus();
        }

        private void OnSetCheckTime2(object timePicker) {
            HasCheckTime2 = true;
            (timePicker as TimePicker)?.Focus();
        }

        private async void OnSave() {
            // Guards against re-entry, since this async void handler can be triggered again before
            // an earlier save finishes.
            if (_isSaving)
                return;

            _isSaving = true;

            try {
                // Returning here still runs the finally block, so IsBusy and _isSaving are reset.
                bool isConnected = await CheckConnectivityAsync(true, false);

                if (!isConnected)
                    return;

                // A failed Validate shows a generic prompt and stops before anything is mapped or
                // sent.
                if (!Validate()) {
                    await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
                    return;
                }

                Guid userOid = App.UserOid; 
                UserWellnessCheckSettingsDto uwcs = new UserWellnessCheckSettingsDto();

                // Copies this view model's values into the new DTO; the two checks below run on
                // that copy before the day mask and zone are filled in.
                _mapper.Map(this, uwcs);

                if (!uwcs.AreTimesInProperOrder()) {
                    await _dialogService.ShowDialogAsync(AppResources.ErrorWellnessCheckInvertedTimes);
                    return;
                }

                if (!uwcs.AreTimesProperlyApart()) {
                    // The message is formatted with the invariant culture and the fixed argument
                    // 5.
                    await _dialogService.ShowDialogAsync(string.Format(CultureInfo.InvariantCulture, AppResources.ErrorWellnessCheckTimesApart, 5));
                    return;
                }

                // Set after mapping, so the switches decide the saved days, not the SelectedDays
                // property. With only Saturday and Sunday on, the mask holds just those two flags.
                uwcs.SelectedDays = GetDays();
                // Null when no zone is selected or its value is null, because both steps use the
                // null-conditional operator.
                uwcs.TimeZoneId = SelectedTimeZone?.Value?.ToString();

                // Raised only after every check has passed, right before the network calls.
                IsBusy = true;

                await ValbevexApiClient.UpdateUserWellnessCheckSettingsAsync(userOid, CultureInfo.CurrentCulture.ToString(), uwcs);
                // Refreshes the user details and then leaves the page; if either call throws,
                // control goes to the catch blocks and the page stays open.
                await GetUserDetailsAsync(null);
                await _navigationService.NavigateBackAsync(1);
            }
            catch (ApiException<JsonError> ex) {
                // For 409 the dialog shows the error message returned by the server; any other
                // code is tracked as a crash and the generic message is shown.
                switch (ex.StatusCode) {
                    case 409:
                        await DialogService.ShowDialogAsync(ex.Result.Error.Message);
                        break;
                    default:
                        Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness settings. " + ex?.Message } });
                        await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
                        break;
                }
            }
            catch (ApiException ex) {
                // A 401 is recorded as an analytics event rather than a crash; in every case the
                // generic error dialog follows the switch.
                switch (ex.StatusCode) {
                    case 401:
                        Analytics.TrackEvent("UpdateUserWellnessCheckSettingsAsync Unauthorized", new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness settings. " + ex?.Message } });
                        break;
                    default:
                        Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness settings. " + ex?.Message } });
                        break;
                }
                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            catch (Exception ex) {
                // Catches anything else, such as failures in mapping or in the DTO checks.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness settings. " + ex?.Message } });
                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            finally {
                // Runs on every exit, including the early returns, so the page is never left busy
                // or locked against saving.
                IsBusy = false;
                _isSaving = false;
            }
        }

        public override async Task InitializeAsync(object data) {
            if (_initialized)
                return;

            _initialized = true;
            UserWellnessCheckSettingsDto userSettings = null;

            try {
                // An offline result returns through the finally block; because _initialized is
                // already set, settings are not fetched on later calls.
                bool isConnected = await CheckConnectivityAsync(true, true);

                if (!isConnected)
                    return;

                IsBusy = true;
                userSettings = await ValbevexApiClient.GetUserWellnessCheckSettingsAsync(App.UserOid, CultureInfo.CurrentCulture.ToString());
                
                if(userSettings != null) {
                    // Copies the fetched DTO onto this view model's properties; the flags and the
                    // switches are derived from the result below.
                    _mapper.Map(userSettings, this);

                    // Splits the saved mask into the seven switches, one HasDay test per day.
                    Monday = userSettings.SelectedDays.HasDay(Days.Monday);
                    Tuesday = userSettings.SelectedDays.HasDay(Days.Tuesday);
                    Wednesday = userSettings.SelectedDays.HasDay(Days.Wednesday);
                    Thursday = userSettings.SelectedDays.HasDay(Days.Thursday);
                    Friday = userSettings.SelectedDays.HasDay(Days.Friday);
                    Saturday = userSettings.SelectedDays.HasDay(Days.Saturday);
                    Sunday = userSettings.SelectedDays.HasDay(Days.Sunday);

                    // Re-derives both flags from the mapped times so the check-time rows match
                    // what was loaded.
                    HasCheckTime1 = CheckTime1.HasValue;
                    HasCheckTime2 = CheckTime2.HasValue;                   

                    // Matches on the zone's Value string, the same string OnSave sends as
                    // TimeZoneId; if nothing matches, the default chosen by LoadTimeZones stays
                    // selected.
                    ItemDto zone = TimeZoneList.FirstOrDefault(i => i?.Value?.ToString() == userSettings.TimeZoneId);

                    if (zone != null)
                        SelectedTimeZone = zone;
                }
            }
            catch(ApiException ex) {
                // Same 401-versus-other split as in OnSave, followed by a generic load error
                // dialog.
                switch (ex.StatusCode) {
                    case 401:
                        Analytics.TrackEvent("GetUserWellnessCheckSettingsAsync Unauthorized", new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + ex?.Message } });
                        break;
                    default:
                        Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + ex?.Message } });
                        break;
                }
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);                
                return;
            }            
            catch(Exception ex) {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + ex?.Message } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
                return;
            }
            finally {
                // Clears IsBusy on every path, including the offline return.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Packs the day switches into a Days mask, e.g. Monday, Wednesday and Friday give
        /// 1 + 4 + 16 = 21; InitializeAsync reads it back through HasDay.
        /// </summary>
        private int GetDays() {
            int days = 0;            

            if (Monday)
                days |= (int)Days.Monday;

            if (Tuesday)
                days |= (int)Days.Tuesday;

            if (Wednesday)
                days |= (int)Days.Wednesday;

            if (Thursday)
                days |= (int)Days.Thursday;

            if (Friday)
                days |= (int)Days.Friday;

            if (Saturday)
                days |= (int)Days.Saturday;

            if (Sunday)
                days |= (int)Days.Sunday;

            // With every switch off the mask is 0.
            return days;
        }

        private void LoadTimeZones() {
            TimeZoneList.Add(new ItemDto(AppResources.TZ_HawaiianStandardTime, "Hawaiian Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_AlaskanStandardTime, "Alaskan Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_PacificStandardTime, "Pacific Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_MountainStandardTime, "Mountain Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_CentralStandardTime, "Central Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_EasternStandardTime, "Eastern Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_AtlanticStandardTime, "Atlantic Standard Time"));
            TimeZoneList.Add(new ItemDto(AppResources.TZ_NewfoundlandStandardTime, "Newfoundland Standard Time"));

            // BaseUtcOffset is the standard offset without daylight saving. A device on Pacific
            // daylight time, UTC-7, still reads -480 here and lands on Pacific.
            double offset = TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;
            
            switch (offset) {
                // Each case is a negated number of hours times 60, in minutes: -10 h gives -600,
                // which selects index 0.
                case -1f * (10f * 60f):
                    SelectedTimeZone = TimeZoneList[0];
                    break;
                case -1f * (9f * 60f):
                    SelectedTimeZone = TimeZoneList[1];
                    break;
                case -1f * (8f * 60f):
                    SelectedTimeZone = TimeZoneList[2];
                    break;
                case -1f * (7f * 60f):
                    SelectedTimeZone = TimeZoneList[3];
                    break;
                case -1f * (6f * 60f):
                    SelectedTimeZone = TimeZoneList[4];
                    break;
                case -1f * (5f * 60f):
                    SelectedTimeZone = TimeZoneList[5];
                    break;
                case -1f * (4f * 60f):
                    SelectedTimeZone = TimeZoneList[6];
                    break;
                // The half-hour case: -3.5 h is -210 minutes, which selects index 7.
                case -1f * (3.5f * 60f):
                    SelectedTimeZone = TimeZoneList[7];
                    break;
                // Any other offset, including every positive one, falls back to index 5, the same
                // entry chosen for -300.
                default:
                    SelectedTimeZone = TimeZoneList[5];
                    break;
            }
        }
    }
}
