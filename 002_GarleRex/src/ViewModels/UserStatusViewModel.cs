/*
 * Drives the home screen: reporting a wellness check, ending or extending a running activity
 * timer, and opening a help request. State arrives two ways: InitializeAsync loads the user
 * details once through GetUserDetailsAsync, and MessagingCenter messages from other view models
 * replace UserDetailsDto and ActivityTimer on the main thread. Every command that changes server
 * data goes through SaveAsync, which checks connectivity and then calls
 * CallAndRefreshUserDetailsAsync, while one shared _isSaving flag keeps a second command from
 * starting. DisposeAsync removes both subscriptions, so a disposed instance stops receiving
 * updates.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Validations;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The Home tab: the wellness check, the running activity timer and the way to request help,
    /// all taken from the latest user details.
    /// </summary>
    public class UserStatusViewModel : ViewModelBase
    {
        #region members

        /// <summary>
        /// Supplies the location attached to every report, end and extend call.
        /// </summary>
        readonly IGeolocationService _geolocationService;
        /// <summary>
        /// Makes InitializeAsync do its work once per instance, even when it is called again.
        /// </summary>
        bool _initialized = false;
        /// <summary>
        /// Shared by every save command: while one call runs, any other command's SaveAsync returns
        /// without doing anything.
        /// </summary>
        bool _isSaving = false;
        UserDetailsDto _userDetailsDto;
        ActivityTimer _activityTimer;
        /// <summary>
        /// Holds the typed minutes as text; AddValidations attaches its rules, and
        /// OnExtendActivityTimer parses the text only after Validate passes.
        /// </summary>
        ValidatableObject<string> _extendMinutes = new ValidatableObject<string>();

        #endregion

        #region constructor

        public UserStatusViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IGeolocationService geolocationService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.TabHome;
            _geolocationService = geolocationService;

            // Both messages can come from a background thread; the page changes on the main thread.
            MessagingCenter.Subscribe<ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto), (view, user) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDetailsDto = user;
                    // A null user also clears the timer, so HasActivityTimer becomes false.
                    ActivityTimer = user?.ActivityTimer;
                });
            });
            // The message name must match exactly the string the publisher uses and the one passed
            // to Unsubscribe in DisposeAsync, or updates are lost or never removed.
            MessagingCenter.Subscribe<ViewModelBase, ActivityTimer>(this, "ActvityTimer", (view, timer) =>
            {
                Device.BeginInvokeOnMainThread(() => ActivityTimer = timer);
            });
        }

        protected override void AddValidations()
        {
            ExtendMinutesValidatable.Validations.Add(
                new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.ExtendMinutes} {AppResources.IsRequired}." });
            ExtendMinutesValidatable.Validations.Add(
                new IntIsWithinRangeRule(1, 1440) { ValidationMessage = string.Format(AppResources.RangeValidation, 1, 1440) });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each getter builds a new Command around the matching handler below.
        /// </summary>
        public ICommand ReportOkCommand => new Command(OnReportOk);
        public ICommand CantReportCommand => new Command(OnCantReport);
        public ICommand ConfigureCommand => new Command(OnConfigure);
        public ICommand PauseSettingsCommand => new Command(OnPauseSettings);
        public ICommand EndActivityTimerCommand => new Command(OnEndActivityTimer);
        public ICommand ExtendActivityTimerCommand => new Command(OnExtendActivityTimer);
        public ICommand RequestHelpCommand => new Command(OnRequestHelp);

        public UserDetailsDto UserDetailsDto
        {
            get => _userDetailsDto;
            set => SetProperty(ref _userDetailsDto, value);
        }

        public ActivityTimer ActivityTimer
        {
            get => _activityTimer;
            // HasActivityTimer has no setter of its own, so its change notice is raised through
            // the onChanged callback whenever the timer changes.
            set => SetProperty(ref _activityTimer, value, onChanged: () => OnPropertyChanged(nameof(HasActivityTimer)));
        }

        public bool HasActivityTimer => ActivityTimer != null;

        public ValidatableObject<string> ExtendMinutesValidatable
        {
            get => _extendMinutes;
            set => SetProperty(ref _extendMinutes, value);
        }

        #endregion

        public override async Task InitializeAsync(object data)
        {
            // The flag is set before the connectivity check, so a failed check or a failed load is
            // not retried when InitializeAsync is called again.
            if (_initialized)
                return;
            _initialized = true;

            if (!await CheckConnectivityAsync())
                return;

            IsBusy = true;
            try
            {
                await GetUserDetailsAsync();
            }
            catch (Exception ex)
            {
                // A user without a profile gets the reload button, which opens the profile page.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(UserStatusViewModel) }, { "Type", nameof(InitializeAsync) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } });
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            // Uses the same sender types and message names as the constructor, which is what lets
            // these calls remove both handlers.
            MessagingCenter.Unsubscribe<ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto));
            MessagingCenter.Unsubscribe<ViewModelBase, ActivityTimer>(this, "ActvityTimer");
            await base.DisposeAsync();
        }

        #region Command Handlers

        private async void OnReportOk()
        {
            // The location is fetched inside the lambda, so it is read only after SaveAsync has
            // passed its busy and connectivity checks.
            await SaveAsync("UserWellnessCheckReportOkAsync", AppResources.ErrorReportingOk, async () =>
            {
                await ValbevexApiClient.UserWellnessCheckReportOkAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(),
                    new UserWellnessCheckReportOkParameter { LocationDto = await _geolocationService.GetCurrentLocationDtoAsync() });
            });
        }

        private async void OnCantReport()
        {
            await _dialogService.ShowDialogAsync(AppResources.WellnessCheckReportWindow, AppResources.ComeBackLater);
        }

        private async void OnConfigure()
        {
            await _navigationService.NavigateToAsync<SettingsWellnessCheckViewModel>();
        }

        private async void OnPauseSettings()
        {
            await _navigationService.NavigateToAsync<SettingsWellnessCheckPauseViewModel>();
        }

        private async void OnEndActivityTimer()
        {
            // Returns quietly when no timer is running, because its Id is needed below.
            if (ActivityTimer == null)
                return;

            await SaveAsync("EndActivityTimerAsync", AppResources.ErrorEndingActivity, async () =>
            {
                await ValbevexApiClient.EndActivityTimerAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(),
                    new EndActivityTimerParameter { ActivityTimerId = ActivityTimer.Id, LocationDto = await _geolocationService.GetCurrentLocationDtoAsync() });
                // Cleared only after the server call returns; if that call throws, this line is
                // skipped and the timer stays on screen.
                ActivityTimer = null;
            });
        }

        private async void OnExtendActivityTimer()
        {
            if (ActivityTimer == null)
                return;

            // Validate runs the rules added in AddValidations; when they fail, nothing is sent to
            // the server.
            if (!Validate())
            {
                await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
                return;
            }

            await SaveAsync("ExtendActivityTimerAsync", AppResources.ErrorExtendingActivity, async () =>
            {
                // The server's reply replaces the local timer, so the new end comes from the
                // server. int.Parse reads the text Validate has just accepted, for example "45"
                // gives TimeInMinutes 45.
                ActivityTimer = await ValbevexApiClient.ExtendActivityTimerAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(),
                    new ExtendActivityTimerParameter { ActivityTimerId = ActivityTimer.Id, TimeInMinutes = int.Parse(ExtendMinutesValidatable.Value), LocationDto = await _geolocationService.GetCurrentLocationDtoAsync() });
            });
        }

        private async void OnRequestHelp()
        {
            // An open help request is handed on, so the page can end it.
            await _navigationService.NavigateToAsync<RequestHelpViewModel>(UserDetailsDto?.HelpRequest);
        }

        /// <summary>
        /// Runs one call to the server, then refreshes the user details every screen shows. A 409
        /// shows the server's message; any other failure is tracked and shows errorMessage.
        /// </summary>
        private async Task SaveAsync(string apiCall, string errorMessage, Func<Task> call)
        {
            // A call made while another save is running is dropped, not queued.
            if (_isSaving)
                return;

            _isSaving = true;
            // The server call is made only when connected; the flag below is cleared either way.
            if (await CheckConnectivityAsync(true))
            {
                await CallAndRefreshUserDetailsAsync(apiCall, errorMessage, call);
            }
            _isSaving = false;
        }

        #endregion
    }
}
