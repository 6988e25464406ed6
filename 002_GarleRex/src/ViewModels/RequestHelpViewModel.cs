/*
 * Runs the help request screen. Without data it starts a one-second timer that counts down from
 * five. At zero, and with internet, it sends a help request with the current location, then shows
 * who was notified. Given an open HelpRequest it shows that state at once. Cancel before sending
 * stops the timer and leaves; after sending, Cancel ends the request with the current location,
 * announces "HelpRequestEnded" and leaves on success. _isSending keeps the tick and Cancel from
 * overlapping a server call.
 */
using GarleRex.Helpers;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Parameters;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Counts down, then asks the user's circle for help. Cancel stops the countdown; once the
    /// request is sent, Cancel ends it. An open help request can be passed in to end it.
    /// </summary>
    public class RequestHelpViewModel : ViewModelBase
    {
        #region members

        const int CountdownSeconds = 5;

        readonly IGeolocationService _geolocationService;
        bool _initialized = false;
        bool _isSending = false;
        /// <summary>
        /// Counts down from CountdownSeconds; the first tick shows 4, so five ticks reach 0.
        /// </summary>
        int _secondsLeft = CountdownSeconds;
        /// <summary>
        /// Null when the page opened on an existing request, hence the null-conditional cancels.
        /// </summary>
        CancellableTimer _countdownTimer;
        /// <summary>
        /// Non-null once a request was sent or passed in; this decides what Cancel does.
        /// </summary>
        HelpRequest _helpRequest;
        string _countdown;
        string _message;
        string _names;
        bool _noInternet;

        #endregion

        #region constructor

        public RequestHelpViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IGeolocationService geolocationService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.RequestHelpTitle;
            _geolocationService = geolocationService;
        }

        #endregion

        #region Properties

        public ICommand CancelCommand => new Command(OnCancel);
        public ICommand Call911Command => new Command(OnCall911);

        public string Countdown
        {
            get => _countdown;
            set => SetProperty(ref _countdown, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public string Names
        {
            get => _names;
            set => SetProperty(ref _names, value);
        }

        public bool NoInternet
        {
            get => _noInternet;
            set => SetProperty(ref _noInternet, value);
        }

        #endregion

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return;
            _initialized = true;

            // Read here so the warning shows before the first tick.
            NoInternet = Connectivity.NetworkAccess != NetworkAccess.Internet;
            if (data is HelpRequest helpRequest)
            {
                // No countdown starts, so the request is not sent again.
                ShowSent(helpRequest);
                return;
            }

            Message = AppResources.HelpRequestCountdown;
            // Shows "5" before the first tick.
            Countdown = _secondsLeft.ToString();
            _countdownTimer = new CancellableTimer(TimeSpan.FromSeconds(1), OnTick, true);
            await Task.FromResult(0);
        }

        public override async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            _countdownTimer?.Cancel();
            await base.DisposeAsync();
        }

        private void ShowSent(HelpRequest helpRequest)
        {
            _helpRequest = helpRequest;
            Countdown = "";
            // A null member list is treated as empty, giving the no-members message and no names.
            var names = helpRequest.NotifiedMembers ?? new List<string>();
            Message = names.Count > 0 ? AppResources.HelpRequestSent : AppResources.HelpRequestSentNoMembers;
            // One name per line.
            Names = string.Join(Environment.NewLine, names);
        }

        #region Command Handlers

        /// <summary>
        /// Runs every second on the main thread. At zero the request is sent, or tried again each
        /// second while there is no Internet.
        /// </summary>
        private async void OnTick()
        {
            // A tick during a send, or after the page is disposed, does nothing.
            if (WasDisposed || _isSending)
                return;

            if (_secondsLeft > 0)
                Countdown = (--_secondsLeft).ToString();

            NoInternet = Connectivity.NetworkAccess != NetworkAccess.Internet;
            // While offline at zero, the timer keeps running, so the send is tried again on each
            // later tick.
            if (_secondsLeft > 0 || NoInternet)
                return;

            // Stopped before the await, so no later tick can send a second request.
            _countdownTimer.Cancel();
            _isSending = true;
            await CallAndRefreshUserDetailsAsync("HelpRequestAsync", AppResources.ErrorRequestingHelp, async () =>
            {
                ShowSent(await ValbevexApiClient.HelpRequestAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(),
                    new HelpRequestParameter { LocationDto = await _geolocationService.GetCurrentLocationDtoAsync() }));
            });
            // Cleared whether or not the call succeeded.
            _isSending = false;
        }

        private async void OnCancel()
        {
            if (_isSending)
                return;

            // No request yet: the countdown is stopped so nothing is sent after leaving.
            if (_helpRequest == null)
            {
                _countdownTimer?.Cancel();
                await _navigationService.NavigateBackAsync();
                return;
            }

            // Ending needs a connection; when offline, the page and the open request both stay.
            if (!await CheckConnectivityAsync(true))
                return;

            _isSending = true;
            if (await CallAndRefreshUserDetailsAsync("EndHelpRequestAsync", AppResources.ErrorEndingHelpRequest, async () =>
            {
                await ValbevexApiClient.EndHelpRequestAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(),
                    new EndHelpRequestParameter { LocationDto = await _geolocationService.GetCurrentLocationDtoAsync() });
                // Cleared only after the server call returns, so a failure keeps the request and
                // Cancel can try again.
                _helpRequest = null;
                MessagingCenter.Send<ViewModelBase>(this, "HelpRequestEnded");
            }))
            {
                // Leaves only when the helper reports success.
                await _navigationService.NavigateBackAsync();
            }
            _isSending = false;
        }

        private void OnCall911()
        {
            try
            {
                // Opens the phone dialer with 911; a thrown error is only tracked, and nothing is
                // shown to the user.
                PhoneDialer.Open("911");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(RequestHelpViewModel) }, { "Type", nameof(OnCall911) }, { "Message", ex.Message } });
            }
        }

        #endregion
    }
}
