/*
 * Loads and saves a user's two activity grace periods, which the form edits as validated text.
 * InitializeAsync runs once per instance: it checks connectivity, fetches the settings for
 * App.UserOid and the current culture, and has the mapper copy them onto this view model, where
 * the int properties convert to and from the text fields. OnSave validates those fields, parses
 * them back to integers, sends them to the API, refreshes user details and navigates back one
 * page. Each path reports failures to App Center, shows an error dialog and clears IsBusy in a
 * finally block.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Valbevex.Domain.Models;
using AutoMapper;
using Xamarin.Essentials;
using GarleRex.Validations;
using Microsoft.AppCenter.Crashes;
using Valbevex.Domain;
using Valbevex.Domain.Interfaces;
using Valbevex.Domain.Helpers;
using Microsoft.AppCenter.Analytics;

namespace GarleRex.ViewModels
{
    public class SettingsActivityViewModel : ViewModelBase, IUserActivitySettings
    {
        #region members

        readonly ISettingsService _settingsService;
        readonly IMapper _mapper;
        /// <summary>
        /// Re-entry guard for OnSave: set before any await and cleared only in the finally block,
        /// so a second tap while a save is running returns at once.
        /// </summary>
        bool _isSaving = false;
        /// <summary>
        /// Set before any awaited work, so the settings are fetched at most once per instance, even
        /// when the connectivity check or the fetch fails.
        /// </summary>
        bool _initialized = false;

        /// <summary>
        /// The validation rules are added to these instances; a ValidatableObject assigned later
        /// through the property setter would not carry them.
        /// </summary>
        ValidatableObject<string> _gracePeriod = new ValidatableObject<string>();
        ValidatableObject<string> _highRiskGracePeriod = new ValidatableObject<string>();

        #endregion

        #region constructor

        public SettingsActivityViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService,
            IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.SettingsActivityTitle;
            _settingsService = settingsService;
            _mapper = mapper;
        }

        protected override void AddValidations()
        {
            // Each grace period must be non-empty and pass IntIsWithinRangeRule with bounds 1 and
            // 1440; the range message is formatted from the same two numbers, so both must change
            // together.
            ActivityGracePeriodValidatable.Validations.Add(
                new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.ActivityGracePeriod} {AppResources.IsRequired}." });
            ActivityGracePeriodValidatable.Validations.Add(
                new IntIsWithinRangeRule(1, 1440) { ValidationMessage = string.Format(AppResources.RangeValidation, 1, 1440) });
            HighRiskActivityGracePeriodValidatable.Validations.Add(
                new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.HighRiskActivityGracePeriod} {AppResources.IsRequired}." });
            HighRiskActivityGracePeriodValidatable.Validations.Add(
                new IntIsWithinRangeRule(1, 1440) { ValidationMessage = string.Format(AppResources.RangeValidation, 1, 1440) });
        }

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return; // only first time
            _initialized = true;

            UserActivitySettingsDto settings = null;

            try
            {
                // Leaving here happens before IsBusy is set, and the finally block still runs and
                // sets it to false.
                if (await CheckConnectivityAsync(true, true) == false) return;

                IsBusy = true;

                settings = await ValbevexApiClient.GetUserActivitySettingsAsync
                    (App.UserOid, CultureInfo.CurrentCulture.ToString());

                if (settings != null)
                {
                    // Maps into the existing instance rather than creating a new object, so the
                    // bound properties of this view model change in place.
                    _mapper.Map<UserActivitySettingsDto, SettingsActivityViewModel>(settings, this);
                }
            }
            catch (ApiException ex)
            {
                // A 401 is recorded as an analytics event while any other API status is recorded
                // as an error; in both cases the user sees the same dialog.
                if (ex.StatusCode == 401)
                    Analytics.TrackEvent("GetUserActivitySettingsAsync Unauthorized",
                        new Dictionary<string, string> {
                            { "Category", $"{ nameof(SettingsActivityViewModel) }"},
                            { "Type", nameof(InitializeAsync) },
                            { "Message", $"Error getting settings. {ex?.Message}" } });
                else
                    Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Category", $"{ nameof(SettingsActivityViewModel) }"},
                        { "Type", nameof(InitializeAsync) },
                        { "Message", $"Error getting settings. {ex?.Message}" } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", $"{ nameof(SettingsActivityViewModel) }"},
                    { "Type", nameof(InitializeAsync) },
                    { "Message", $"Error getting settings. {ex.Message}" } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingSettings);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region properties

        public ValidatableObject<string> ActivityGracePeriodValidatable
        {
            get => _gracePeriod;
            set => SetProperty(ref _gracePeriod, value);
        }

        public ValidatableObject<string> HighRiskActivityGracePeriodValidatable
        {
            get => _highRiskGracePeriod;
            set => SetProperty(ref _highRiskGracePeriod, value);
        }

        public int ActivityGracePeriod
        {
            // int.Parse throws on empty or non-numeric text, so this getter only works while the
            // field holds an integer, e.g. "30" gives 30.
            get => int.Parse(ActivityGracePeriodValidatable.Value);
            // Writing 45 stores the text "45", so a mapped integer appears as text in the
            // validatable field.
            set => ActivityGracePeriodValidatable.Value = value.ToString();
        }

        public int HighRiskActivityGracePeriod
        {
            get => int.Parse(HighRiskActivityGracePeriodValidatable.Value);
            set => HighRiskActivityGracePeriodValidatable.Value = value.ToString();
        }

        #endregion

        #region method

        /// <summary>
        /// The getter builds a new Command on each read.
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
                // Validation failure ends the save with a prompt to review the form; nothing is
                // sent and the finally block clears the flags.
                if (!Validate())
                {
                    await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
                    return;
                }

                IsBusy = true;

                var currentCulture = CultureInfo.CurrentCulture.ToString();
                var userOid = App.UserOid;

                var gracePeriod = 0;
                // TryParse is used instead of the int getters, so text such as "abc" sets the flag
                // to false and leads to the error dialog rather than an exception.
                var isValidGracePeriod = int.TryParse(ActivityGracePeriodValidatable.Value, out gracePeriod);
                //Verify High Risk
                var hrGracePeriod = 0;
                // The && short-circuits: the high-risk value is parsed only when the first
                // succeeded, otherwise it stays 0 and the flag is false.
                var isValidHrGracePeriod = isValidGracePeriod && int.TryParse(HighRiskActivityGracePeriodValidatable.Value, out hrGracePeriod);

                if (!(isValidGracePeriod == true && isValidHrGracePeriod == true))
                {
                    await _dialogService.ShowDialogAsync(AppResources.ErrorDuringUpdateUserSettings);
                    return;
                }

                var settings = new UserActivitySettingsDto
                {
                    ActivityGracePeriod = gracePeriod,
                    HighRiskActivityGracePeriod = hrGracePeriod
                };

                // Any exception here or in the steps after it goes to the catch block, so
                // navigating back happens only after the update and refresh completed.
                await ValbevexApiClient.UpdateUserActivitySettingsAsync(userOid, currentCulture, settings);

                await GetUserDetailsAsync(); // refresh model for menu
                await _navigationService.NavigateBackAsync(1);
            }
            catch (Exception ex)
            {
                // Unlike InitializeAsync, every exception here, API errors included, is reported
                // as an error.
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", $"{ nameof(SettingsActivityViewModel) }"},
                    { "Type", nameof(OnSave) },
                    { "Message", $"{AppResources.ErrorDuringUpdateUserSettings}. { ex.Message }" } });
                await _dialogService.ShowDialogAsync(AppResources.ErrorDuringUpdateUserSettings);
            }
            finally
            {
                // Resets both flags on every exit, including the early returns, so the form can be
                // saved again.
                IsBusy = false;
                _isSaving = false;
            }
        }
        #endregion

        #region event
        #endregion

    }
}
