using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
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
                var logs = new List<UserLog>();
                var paging = new PagingParameter { PageSize = PagingParameter.MaxPageSize };
                PagedCollectionOfUserLog page;
                do
                {
                    page = await ValbevexApiClient.GetUserLogsAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(), new GetUserLogsParameter { PagingParameter = paging });
                    logs.AddRange(page.Items);
                    paging.PageNumber++;
                }
                while (page.PageNumber < page.TotalPages);

                Device.BeginInvokeOnMainThread(() =>
                {
                    UserLogs.Clear();
                    logs.ForEach(UserLogs.Add);
                    NoUserLogText = AppResources.NoHistory;
                });
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == 401)
                    Analytics.TrackEvent("GetUserLogsAsync Unauthorized", new Dictionary<string, string> {
                        { "Category", nameof(MyHistoryViewModel) },
                        { "Type", nameof(LoadUserLogsAsync) },
                        { "Message", $"{AppResources.ErrorGettingHistory}. {ex.Message}" } });
                else
                    Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Category", nameof(MyHistoryViewModel) },
                        { "Type", nameof(LoadUserLogsAsync) },
                        { "Message", $"{AppResources.ErrorGettingHistory}. {ex.Message}" } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingHistory);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(MyHistoryViewModel) },
                    { "Type", nameof(LoadUserLogsAsync) },
                    { "Message", $"{AppResources.ErrorGettingHistory}. {ex.Message}" } });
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

            if (!await CheckConnectivityAsync(true, true))
                return;

            IsBusy = true;
            await LoadUserLogsAsync();
            IsBusy = false;
        }
        #endregion Lifecycle Events
    }
}
