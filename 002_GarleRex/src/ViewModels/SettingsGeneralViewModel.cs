/*
 * Edits a user's general settings: a GPS precision level held by the settings service, and a set
 * of boolean email, IVR and wellness-check properties bound to the form. The constructor builds
 * five precision choices and selects the one whose Id matches the stored level. InitializeAsync,
 * on its first call only, fetches the server settings, maps the DTO onto this view model and then
 * passes its UserSettings to HelperExtensions.AssignSettings. OnSave goes the other way, sending a
 * DTO built by HelperExtensions.GetSettings(this), then storing the chosen precision Id,
 * refreshing user details and navigating back one page.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Valbevex.Domain.Models;
using AutoMapper;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;
using Valbevex.Domain;
using Valbevex.Domain.Interfaces;
using Valbevex.Domain.Helpers;
using Microsoft.AppCenter.Analytics;

namespace GarleRex.ViewModels
{
    public class SettingsGeneralViewModel : ViewModelBase, IUserGeneralSettings
    {
        #region members

        /// <summary>
        /// Source and store of the GPS precision Id: read once in the constructor and written only
        /// after a successful server update in OnSave.
        /// </summary>
        readonly ISettingsService _settingsService;
        readonly IMapper _mapper;
        /// <summary>
        /// Re-entry guard for OnSave, set before any await and cleared in the finally block.
        /// </summary>
        bool _isSaving = false;
        /// <summary>
        /// Marks the first InitializeAsync call; set before the fetch, so a failed load is not
        /// retried on later calls.
        /// </summary>
        bool _initialized = false;

        #endregion

        #region constructor

        public SettingsGeneralViewModel(INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService,
            IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)

        {
            Title = AppResources.SettingsGeneralTitle;
            _settingsService = settingsService;
            _mapper = mapper;

            // Ids run from 0 for the lowest to 4 for the best precision, and the Id is the value
            // exchanged with the settings service.
            GpsPrecisionList = new List<GpsPrecisionItem>
            {
                new GpsPrecisionItem() { Name = AppResources.GpsPrecisionLowest, Id = 0 },
                new GpsPrecisionItem()  { Name = AppResources.GpsPrecisionLow, Id = 1 },
                new GpsPrecisionItem()  { Name = AppResources.GpsPrecisionMedium, Id = 2 },
                new GpsPrecisionItem()  { Name = AppResources.GpsPrecisionHigh, Id = 3 },
                new GpsPrecisionItem()  { Name = AppResources.GpsPrecisionBest, Id = 4 },
            };

            var precision = _settingsService.GetGpsPrecision();
            // Picks the list item whose Id equals the stored level, e.g. 3 selects the High item;
            // a value outside 0 to 4 finds no match and leaves GpsPrecision null.
            GpsPrecision = GpsPrecisionList.FirstOrDefault(i => i != null && i.Id == precision);
        }

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return; // only first time
            _initialized = true;

            UserGeneralSettingsDto settings = null;

            try
            {
                // Returns before IsBusy is set; the finally block still resets it.
                if (await CheckConnectivityAsync(true, true) == false) return;

                IsBusy = true;

                settings = await ValbevexApiClient.GetUserGeneralSettingsAsync
                    (App.UserOid, CultureInfo.CurrentCulture.ToString());

                if (settings != null)
                {
                    // Maps onto this instance so bound properties change in place.
                    _mapper.Map<UserGeneralSettingsDto, SettingsGeneralViewModel>(settings, this);
                    // Runs after the mapping, so for any property both touch, the value set by
                    // AssignSettings is the one that remains.
                    HelperExtensions.AssignSettings(this, settings.UserSettings);
                }
            }
            catch (ApiException ex)
            {
                // A 401 becomes an analytics event and any other API status an error report; the
                // same dialog follows either way.
                if (ex.StatusCode == 401)
                    Analytics.TrackEvent("GetUserGeneralSettingsAsync Unauthorized", 
                        new Dictionary<string, string> {
                            { "Category", $"{ nameof(SettingsGeneralViewModel) }"},
                            { "Type", nameof(InitializeAsync) },
                            { "Message", $"Error getting settings. { ex?.Message }" } });
                else
                    Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Category", $"{ nameof(SettingsGeneralViewModel) }"},
                        { "Type", nameof(InitializeAsync) },
                        { "Message", $"Error getting settings. { ex?.Message }" } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", $"{ nameof(SettingsGeneralViewModel) }"},
                    { "Type", nameof(InitializeAsync) },
                    { "Message", $"Error getting settings. { ex.Message }" } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// The constructor sets GpsPrecision to one of these same instances.
        /// </summary>
        public List<GpsPrecisionItem> GpsPrecisionList { get; }

        GpsPrecisionItem _gpsPrecision;
        public GpsPrecisionItem GpsPrecision
        {
            get => _gpsPrecision;
            set => SetProperty(ref _gpsPrecision, value);
        }

        bool _sendGPS;
        public bool SendGPS
        {
            get => _sendGPS;
            set => SetProperty(ref _sendGPS, value);
        }

        bool _emailActivities;
        public bool EmailActivities
        {
            get => _emailActivities;
            set => SetProperty(ref _emailActivities, value);
        }

        bool _emailHelpRequests;
        public bool EmailHelpRequests
        {
            get => _emailHelpRequests;
            set => SetProperty(ref _emailHelpRequests, value);
        }

        bool _emailCircleEvents;
        public bool EmailCircleEvents
        {
            get => _emailCircleEvents;
            set => SetProperty(ref _emailCircleEvents, value);
        }

        bool _emailWellnessCheck;
        public bool EmailWellnessCheck
        {
            get => _emailWellnessCheck;
            set => SetProperty(ref _emailWellnessCheck, value);
        }

        bool _ivrForWellnessCheck;
        public bool IvrForWellnessCheck
        {
            get => _ivrForWellnessCheck;
            set => SetProperty(ref _ivrForWellnessCheck, value);
        }

        bool _hasWellnessCheck;
        public bool HasWellnessCheck
        {
            get => _hasWellnessCheck;
            set => SetProperty(ref _hasWellnessCheck, value);
        }

        bool _ivrForWellnessCheckOverdueMemberOfCircle;
        public bool IvrForWellnessCheckOverdueMemberOfCircle
        {
            get => _ivrForWellnessCheckOverdueMemberOfCircle;
            set => SetProperty(ref _ivrForWellnessCheckOverdueMemberOfCircle, value);
        }

        bool _ivrForActivityOverdueMemberOfCircle;
        public bool IvrForActivityOverdueMemberOfCircle
        {
            get => _ivrForActivityOverdueMemberOfCircle;
            set => SetProperty(ref _ivrForActivityOverdueMemberOfCircle, value);
        }

        bool _ivrForHelpRequestMemberOfCircle;
        public bool IvrForHelpRequestMemberOfCircle
        {
            get => _ivrForHelpRequestMemberOfCircle;
            set => SetProperty(ref _ivrForHelpRequestMemberOfCircle, value);
        }

        #endregion

        #region method

        /// <summary>
        /// Opens the operating system's settings page for this app through Xamarin.Essentials; it
        /// changes none of this view model's values.
        /// </summary>
        public ICommand OpenSystemSettingsCommand => new Command(() => AppInfo.ShowSettingsUI());

        /// <summary>
        /// Each read of these command properties builds a new Command.
        /// </summary>
        public ICommand SaveCommand => new Command(OnSave);

        public ICommand CancelCommand => new Command(OnCancel);

        private async void OnCancel()
        {
            await _navigationService.NavigateBackAsync(1);
        }

        private async void OnSave()
        {
            if (_isSaving) return;
            _isSaving = true;
            try
            {
                if (await CheckConnectivityAsync(true, false) == false) return;
                // A failed validation ends the save with a review prompt; nothing is sent, and the
                // finally block clears the flags.
                if (!Validate())
                {
                    await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
                    return;
                }

                IsBusy = true;

                var userOid = App.UserOid;

                // Only UserSettings is filled; every other member of the DTO keeps its default
                // value.
                var data = new UserGeneralSettingsDto
                {
                    UserSettings = HelperExtensions.GetSettings(this)
                };

                await ValbevexApiClient.UpdateUserGeneralSettingsAsync(userOid, CultureInfo.CurrentCulture.ToString(), data);
                // Stored only after the update call returned, so a failed update leaves the stored
                // precision unchanged; GpsPrecision must be non-null here because its Id is read.
                _settingsService.SetGpsPrecision(GpsPrecision.Id);
                await GetUserDetailsAsync(); // refresh model for menu
                // Reached only when the update, the local store and the refresh all succeeded; any
                // exception skips navigation and shows the error dialog.
                await _navigationService.NavigateBackAsync(1);
            }
            catch (Exception ex)
            {
                // Every failure in OnSave, API errors included, is reported as an error rather
                // than an analytics event.
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", $"{ nameof(SettingsGeneralViewModel) }"},
                    { "Type", nameof(OnSave) },
                    { "Message", $"{ AppResources.ErrorDuringUpdateUserSettings }. { ex.Message }" } });
                await _dialogService.ShowDialogAsync(AppResources.ErrorDuringUpdateUserSettings);
            }
            finally
            {
                // Runs on every exit, including the early returns, so Save can be tapped again.
                IsBusy = false;
                _isSaving = false;
            }
        }
        #endregion

        #region event
        #endregion

    }
}
