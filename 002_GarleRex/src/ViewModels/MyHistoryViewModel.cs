/*
 * Lists the signed-in user's history. LoadUserLogsAsync fetches every page through the static
 * GetAllUserLogsAsync, which other view models can also call with themselves as the API source,
 * then replaces the list on the main thread. Initialization loads once if connected;
 * pull-to-refresh loads again. A failed load is tracked and shown in a dialog, and the old entries
 * stay.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Parameters;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The signed-in user's own history, newest first, read page by page in the largest pages the
    /// API allows.
    /// </summary>
    public class MyHistoryViewModel : ViewModelBase
    {
        #region Private members
        private bool _initialized;
        /// <summary>
        /// Stays null until a load succeeds, so the empty-history message is not shown while the
        /// first load runs.
        /// </summary>
        private string _noUserLogText;
        #endregion Private members

        #region Constructor

        public MyHistoryViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.MenuHistory;
            UserLogs = new ObservableCollection<UserLog>();
        }
        #endregion Constructor

        #region Public properties

        public ObservableCollection<UserLog> UserLogs { get; }

        public string NoUserLogText
        {
            get => _noUserLogText;
            set => SetProperty(ref _noUserLogText, value);
        }

        public ICommand RefreshCommand => new Command(OnRefresh);
        #endregion Public properties

        #region Command Methods

        private async void OnRefresh()
        {
            if (await CheckConnectivityAsync())
                await LoadUserLogsAsync();
            IsRefreshing = false;
        }
        #endregion Command Methods

        #region Private methods

        private async Task LoadUserLogsAsync()
        {
            try
            {
                var logs = await GetAllUserLogsAsync(this, App.UserOid);

                // All pages are gathered before the collection is touched, so the list never shows
                // a half-loaded set.
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserLogs.Clear();
                    logs.ForEach(UserLogs.Add);
                    // Set after every successful load, also when entries were returned.
                    NoUserLogText = AppResources.NoHistory;
                });
            }
            catch (Exception ex)
            {
                TrackApiError(ex, "GetUserLogsAsync", nameof(LoadUserLogsAsync), $"{AppResources.ErrorGettingHistory}. ");
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingHistory);
            }
        }

        /// <summary>
        /// Reads every page of a user's logs, as many as a page allows at a time; newest first, as
        /// the server sends them.
        /// </summary>
        public static async Task<List<UserLog>> GetAllUserLogsAsync(ViewModelBase vm, Guid oid)
        {
            var logs = new List<UserLog>();
            // The largest page size the API allows keeps the number of calls low.
            var paging = new PagingParameter { PageSize = PagingParameter.MaxPageSize };
            PagedCollectionOfUserLog page;
            do
            {
                page = await vm.ValbevexApiClient.GetUserLogsAsync(oid, CultureInfo.CurrentCulture.ToString(), new GetUserLogsParameter { PagingParameter = paging });
                logs.AddRange(page.Items);
                // Advances the shared parameter object, which the next call sends again.
                paging.PageNumber++;
            }
            while (page.PageNumber < page.TotalPages);
            return logs;
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return;
            _initialized = true;

            // Without a connection the page stays empty while _initialized stays true, so only
            // pull-to-refresh can load it later.
            if (!await CheckConnectivityAsync(true, true))
                return;

            IsBusy = true;
            await LoadUserLogsAsync();
            IsBusy = false;
        }
        #endregion Lifecycle Events
    }
}
