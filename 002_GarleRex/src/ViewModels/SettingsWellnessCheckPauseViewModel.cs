/*
 * Edits a user's wellness check pause: a start date, a separate time of day and a duration in
 * hours entered as text. InitializeAsync loads the settings once, marks the start as local time
 * for display and splits off its time of day truncated to the minute. OnSave merges the date and
 * time back together, strips the DateTimeKind and sends the update. Clearing reuses OnSave with a
 * true flag, which skips the validation failure and sends a DTO with nothing mapped into it. Every
 * successful save then refreshes user details and goes back one page, and API errors are logged to
 * App Center and shown in a dialog.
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
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    public class SettingsWellnessCheckPauseViewModel : ViewModelBase, Valbevex.Domain.Interfaces.IUserWellnessCheckPauseSettings
    {
        #region Private fields

        private readonly ISettingsService _settingsService;
        private readonly IMapper _mapper;
        private DateTime? _pauseStartTime;
        /// <summary>
        /// Time of day edited separately from the date in PauseStartTime. OnSave adds it to the
        /// date part when both are set.
        /// </summary>
        private TimeSpan? _pauseStartTimePortion;
        /// <summary>
        /// Set to true only when the loaded settings contained a start time; a start filled in with
        /// the current time leaves it false.
        /// </summary>
        private bool _hasPauseValues;
        /// <summary>
        /// Blocks re-entry from repeated taps on Save or Clear while a save is in progress; it is
        /// reset in finally on every exit.
        /// </summary>
        private bool _isSaving;
        /// <summary>
        /// Set before loading, so InitializeAsync fetches at most once per instance, even if that
        /// attempt fails.
        /// </summary>
        private bool _initialized;
        #endregion Private fields

        #region Public properties
        public ICommand ClearPauseCommand => new Command(OnClear);

        /// <summary>
        /// The command passes its parameter to OnSave. Only a boolean true clears the pause; any
        /// other parameter saves the edited values.
        /// </summary>
        public ICommand SaveCommand => new Command(OnSave);

        public ICommand CancelCommand => new Command(OnCancel);

        #endregion Public properties

        #region Constructors

        public SettingsWellnessCheckPauseViewModel(INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService,
            IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.SettingsWellnessCheckPauseTitle;
            _settingsService = settingsService;
            _mapper = mapper;
        }

        #endregion Constructors

        #region Command Methods
        private async void OnCancel()
        {
            await _navigationService.NavigateBackAsync(1);
        }

        /// <summary>
        /// Awaits an already-completed task so the method contains an await, then starts OnSave
        /// with clear set to true. OnSave is async void, so OnClear does not wait for it to finish.
        /// </summary>
        private async void OnClear()
        {
            _ = await Task.FromResult(0);

            OnSave(true);
        }
        private async void OnSave(object clear)
        {
            if (_isSaving)
            {
                return;
            }
            _isSaving = true;

            var shouldClear = false;
            // Only a boxed bool is honoured; null, strings or any other type leave shouldClear
            // false.
            if (clear is bool)
            {
                shouldClear = (bool)clear;
            }

            try
            {
                if (!await CheckConnectivityAsync(true, false))
                {
                    return;
                }

                // Validation failures block a normal save but not a clear, because a clear sends
                // none of the form values.
                if (!Validate() && !shouldClear)
                {
                    await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
                    return;
                }

                var userOid = App.UserOid;

                // When clearing, nothing is mapped into this new DTO before it is sent.
                var dto = new UserWellnessCheckPauseSettingsDto();

                if (!shouldClear)
                {
                    // Map in 'this' UI values
                    _mapper.Map<SettingsWellnessCheckPauseViewModel, UserWellnessCheckPauseSettingsDto>(this, dto);

                    // Persist datetime and time as a DateTime using only the Date and Time parts in the final string:
                    if (PauseStartTime.HasValue && PauseStartTimePortion.HasValue)
                    {
                        // Keeps the calendar day of the mapped start and replaces its time. For
                        // example, a picked day at 00:00 plus a portion of 14:30 becomes that day
                        // at 14:30. If either part is null, the mapped value is sent unchanged.
                        dto.PauseStartTime = dto.PauseStartTime.Value.Date
                            .Add(PauseStartTimePortion.Value);
                    }
                }

                IsBusy = true;

                // Do not allow any Kind information to flow into the service, which could result in unexpected localization/conversions:
                if (dto.PauseStartTime.HasValue)
                {
                    // The ticks stay the same and only the Kind becomes Unspecified. A local 14:30
                    // is therefore sent as the wall-clock value 14:30.
                    dto.PauseStartTime = new DateTime(dto.PauseStartTime.Value.Ticks, DateTimeKind.Unspecified);
                }

                await ValbevexApiClient.UpdateUserWellnessCheckPauseSettingsAsync(userOid, CultureInfo.CurrentCulture.ToString(), dto);

                // Update the menu items:
                await GetUserDetailsAsync();

                // Back to Settings:
                await _navigationService.NavigateBackAsync(1);
            }
            catch (ApiException<JsonError> apiException)
            {
                // A 409 response carries a user-facing message in its JSON body, which is shown
                // directly instead of the generic save error.
                if (apiException.StatusCode == 409)
                {
                    // User message in validation JSON:
                    await DialogService.ShowDialogAsync(apiException.Result.Error.Message);
                    return;
                }

                Crashes.TrackError(apiException, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness check pause settings. " + apiException.Message } });

                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            catch (ApiException apiException)
            {
                // A 401 response is recorded as an analytics event instead of a crash report. Both
                // branches then show the same save-error dialog.
                if (apiException.StatusCode == 401)
                {
                    Analytics.TrackEvent("SettingsWellnessCheckPauseViewModel Unauthorized", new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness check pause settings. " + apiException.Message } });
                }
                else
                {
                    Crashes.TrackError(apiException, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness check pause settings. " + apiException.Message } });
                }

                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "OnSave" }, { "Message", "Error saving wellness check pause settings. " + ex.Message } });
                await DialogService.ShowDialogAsync(AppResources.ErrorSavingSettings);
            }
            finally
            {
                IsBusy = false;
                _isSaving = false;
            }
        }

        #endregion Command methods

        /// <summary>
        /// Registers the only rule on the duration text here, with bounds 0 and 8760. The same
        /// bounds are formatted into the validation message.
        /// </summary>
        protected override void AddValidations()
        {
            PauseDurationInHoursValidatable.Validations.Add(new IntIsWithinRangeRule(0, 8760)
            {
                ValidationMessage = string.Format(AppResources.RangeValidation, 0, 8760)
            });
        }

        #region Public interface properties

        private ValidatableObject<String> _pauseDurationInHours = new ValidatableObject<String>();
        public ValidatableObject<String> PauseDurationInHoursValidatable
        {
            get { return _pauseDurationInHours; }
            set { SetProperty(ref _pauseDurationInHours, value); }
        }

        public Int32? PauseDurationInHours
        {
            // Reads through the validatable's text. Null or empty text gives null, and "12" gives
            // 12. Any other text goes through Int32.Parse, which throws FormatException for
            // non-numeric input. The setter stores null as null text.
            get { return string.IsNullOrEmpty(PauseDurationInHoursValidatable.Value) ? (Int32?)null : Int32.Parse(PauseDurationInHoursValidatable.Value); }
            set { PauseDurationInHoursValidatable.Value = value?.ToString(); }
        }

        public DateTime? PauseStartTime
        {
            get { return _pauseStartTime; }
            set { SetProperty(ref _pauseStartTime, value); }
        }

        public TimeSpan? PauseStartTimePortion
        {
            get { return _pauseStartTimePortion; }
            set { SetProperty(ref _pauseStartTimePortion, value); }
        }
        public Boolean HasPauseValues
        {
            get { return _hasPauseValues; }
            set { SetProperty(ref _hasPauseValues, value); }
        }
        #endregion Public interface properties

        #region Base Overrides

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;

            UserWellnessCheckPauseSettingsDto dto = null;

            try
            {
                if (!await CheckConnectivityAsync(true, true))
                {
                    return;
                }

                IsBusy = true;
                dto = await ValbevexApiClient.GetUserWellnessCheckPauseSettingsAsync(App.UserOid, CultureInfo.CurrentCulture.ToString());
                if (dto != null)
                {
                    // Keeps the ticks and sets only the Kind to Local, the reverse of the
                    // Unspecified value OnSave sends.
                    if (dto.PauseStartTime.HasValue)
                    {
                        // Change the Kind of the datetime for localization in the rest of the app for display purposes:
                        dto.PauseStartTime = new DateTime(dto.PauseStartTime.Value.Ticks, DateTimeKind.Local);
                        HasPauseValues = true;
                    }
                    else
                    {
                        // Show a datetime for the server response (all portions are dependent):
                        dto.PauseStartTime = DateTime.Now;
                    }

                    // At this point the DTO always has a start time, either the server's or the
                    // current time, before it is mapped onto this view model.
                    _mapper.Map(dto, this);

                    // This check is always true here, because both branches above assign a start
                    // time. It removes sub-minute ticks: a time of day of 14:30:45.5 leaves 45.5
                    // seconds as the remainder modulo TicksPerMinute, which gives 14:30:00.
                    if (dto.PauseStartTime.HasValue)
                    {
                        // Strip off seconds and milliseconds for simplicity:
                        PauseStartTimePortion = new TimeSpan(
                            dto.PauseStartTime.Value.TimeOfDay.Ticks -
                            (dto.PauseStartTime.Value.TimeOfDay.Ticks % TimeSpan.TicksPerMinute)
                        );
                    }
                }
            }
            catch (ApiException apiException)
            {
                // A 401 response is recorded as an analytics event, and other API errors as crash
                // reports. Both then show the same load-error dialog.
                if (apiException.StatusCode == 401)
                {
                    Analytics.TrackEvent("GetUserWellnessCheckSettingsAsync Unauthorized", new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + apiException.Message } });
                }
                else
                {
                    Crashes.TrackError(apiException, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + apiException.Message } });
                }

                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "SettingsWellnessCheckPauseViewModel" }, { "Type", "InitializeAsync" }, { "Message", "Error getting settings. " + ex.Message } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            finally
            {
                // Runs on every exit, including the early return when there is no connectivity.
                IsBusy = false;
            }
        }
        #endregion Base Overrides
    }
}
