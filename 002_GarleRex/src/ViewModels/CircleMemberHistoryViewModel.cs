/*
 * Shows a circle member's activity log when that member's link to me permits it. InitializeAsync
 * takes the link from the CircleItemDto it is given, and LoadUserLogsAsync checks the link's
 * status and ShareHistory permission. It then either clears the list or fetches the logs through
 * MyHistoryViewModel.GetAllUserLogsAsync. Pull-to-refresh first re-reads my user details to pick
 * up the current link by member id, then reloads. Changes to the bound collection are made on the
 * main thread.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Helpers;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The history of a person of my circle list (the CircleItemDto parameter). It is theirs to
    /// share: only their circle's link to me (MemberOfCircle), accepted and with ShareHistory,
    /// lets me see it.
    /// </summary>
    public class CircleMemberHistoryViewModel : ViewModelBase
    {
        #region Private members
        private CircleItemDto _circleItemDto;
        /// <summary>
        /// The member's circle link to me, which holds the status and permissions checked before
        /// loading. It starts from the DTO and is replaced on each refresh that reads details.
        /// </summary>
        private CircleMember _memberOfCircle;
        private bool _noPermissionToSeeHistory;
        /// <summary>
        /// Stays empty until the first successful load, so the empty-history text only appears once
        /// logs were actually fetched.
        /// </summary>
        private string _noUserLogText;
        /// <summary>
        /// Makes InitializeAsync run its load only once per instance, even if the page is shown
        /// again.
        /// </summary>
        private bool _initialized;
        #endregion Private members

        #region Constructor

        public CircleMemberHistoryViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuHistory;
        }
        #endregion Constructor

        #region Public properties

        public ICommand RefreshCommand => new Command(OnRefresh);

        public ObservableCollection<UserLog> UserLogs { get; } = new ObservableCollection<UserLog>();

        public CircleItemDto CircleItemDto
        {
            get => _circleItemDto;
            set => SetProperty(ref _circleItemDto, value);
        }

        public bool NoPermissionToSeeHistory
        {
            get => _noPermissionToSeeHistory;
            set => SetProperty(ref _noPermissionToSeeHistory, value);
        }

        public string NoUserLogText
        {
            get => _noUserLogText;
            set => SetProperty(ref _noUserLogText, value);
        }
        #endregion Public properties

        #region Command Methods

        /// <summary>
        /// Reads the user details again first, so a permission given or taken since counts.
        /// </summary>
        private async void OnRefresh()
        {
            // When offline, neither details nor logs are read; only the refresh indicator is
            // turned off below.
            if (await CheckConnectivityAsync())
            {
                try
                {
                    var details = await GetUserDetailsAsync();
                    if (details != null)
                    {
                        // The link is matched on its user's id against the DTO's MemberId. If
                        // there is no match the link becomes null, which LoadUserLogsAsync treats
                        // as no permission. If details come back null, the previous link is kept.
                        _memberOfCircle = details.MemberOfCircles?.FirstOrDefault(m => m.User?.Id == CircleItemDto?.MemberId);
                    }
                }
                catch (Exception ex)
                {
                    // A failure to read details is logged, and the logs are still loaded with the
                    // link known before.
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(CircleMemberHistoryViewModel) }, { "Type", nameof(OnRefresh) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } });
                }
                await LoadUserLogsAsync();
            }
            // Reached on every path, including offline, so the pull-to-refresh spinner always
            // stops.
            IsRefreshing = false;
        }
        #endregion Command Methods

        #region Private methods

        private async Task LoadUserLogsAsync()
        {
            // A null link gives null != Accepted, which is true, so the right side with
            // Permissions is never evaluated. For example, an Accepted link without the
            // ShareHistory flag also yields true.
            NoPermissionToSeeHistory = _memberOfCircle?.Status != CircleStatus.Accepted || !_memberOfCircle.Permissions.HasCirclePermission(CirclePermissions.ShareHistory);
            if (NoPermissionToSeeHistory)
            {
                // The list is cleared so logs from an earlier permitted load do not stay visible
                // after permission is gone.
                Device.BeginInvokeOnMainThread(() => UserLogs.Clear());
                return;
            }

            try
            {
                // Logs are fetched by the member's user oid, which the permission check above has
                // shown to be present.
                var logs = await MyHistoryViewModel.GetAllUserLogsAsync(this, _memberOfCircle.User.Oid);

                // Clear and refill happen together on the main thread because UserLogs is bound to
                // the view.
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserLogs.Clear();
                    logs.ForEach(UserLogs.Add);
                    NoUserLogText = AppResources.NoHistory;
                });
            }
            catch (ApiException<JsonError> ex) when (ex.StatusCode == 403)
            {
                // The member stopped sharing since the circle was read.
                NoPermissionToSeeHistory = true;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and reported in a dialog, and the list keeps its
                // previous contents.
                TrackApiError(ex, "GetUserLogsAsync", nameof(LoadUserLogsAsync), $"{AppResources.ErrorGettingHistory}. ");
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingHistory);
            }
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return;
            _initialized = true;

            CircleItemDto = data as CircleItemDto;
            // The first check uses the link that came with the list entry, without a new request
            // for details.
            _memberOfCircle = CircleItemDto?.MemberOfCircle;

            // When offline, nothing is loaded and IsBusy is never raised.
            if (!await CheckConnectivityAsync(true, true))
                return;

            IsBusy = true;
            await LoadUserLogsAsync();
            IsBusy = false;
        }
        #endregion Lifecycle Events
    }
}
