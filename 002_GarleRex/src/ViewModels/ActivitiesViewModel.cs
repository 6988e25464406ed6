/*
 * Lists the user's activities from the API and keeps that list in step with other screens.
 * InitializeAsync loads the list once. LoadActivitiesAsync checks connectivity, fetches the
 * activities for App.UserOid and the current culture, and has AutoMapper copy the result into this
 * object on the main thread. Two MessagingCenter subscriptions set up in the constructor keep the
 * list current: "ActivityDeleted" removes one item by id, and "ActvityTimer" reloads the whole
 * list. The refresh, add, tap and delete commands all work through these paths. DisposeAsync
 * removes both subscriptions so that a disposed instance stops reacting to messages.
 */
using AutoMapper;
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
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The Activities tab: the user's named activities, each opened to edit and start, added or deleted.
    /// </summary>
    public class ActivitiesViewModel : ViewModelBase
    {
        #region Private members
        /// <summary>
        /// Used only in LoadActivitiesAsync, to map the fetched DTO onto this view model, which
        /// replaces or fills Activities.
        /// </summary>
        readonly IMapper _mapper;
        ObservableCollection<Activity> _activities = new ObservableCollection<Activity>();
        /// <summary>
        /// Makes InitializeAsync load only on its first call, even when the page is shown again.
        /// </summary>
        bool _initialized;
        #endregion Private members

        #region Constructor

        public ActivitiesViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.TabActivities;
            _mapper = mapper;

            // Activities are deleted here and from ActivityView; either way the id leaves the list.
            MessagingCenter.Subscribe<ViewModelBase, int>(this, "ActivityDeleted", (view, activityId) =>
                Device.BeginInvokeOnMainThread(() =>
                {
                    // An id that is not in the list, for example one already removed, is ignored.
                    var activity = Activities.FirstOrDefault(a => a.Id == activityId);
                    if (activity != null)
                        Activities.Remove(activity);
                }));

            // Starting a timer may add or update a named activity.
            MessagingCenter.Subscribe<ViewModelBase, ActivityTimer>(this, "ActvityTimer", async (view, activityTimer) => await LoadActivitiesAsync());
        }
        #endregion Constructor

        #region Public properties

        /// <summary>
        /// Each read builds a new Command.
        /// </summary>
        public ICommand RefreshCommand => new Command(OnRefresh);
        public ICommand AddActivityCommand => new Command(OnAddActivity);
        public ICommand ItemTappedCommand => new Command<object>(OnItemTapped);
        public ICommand DeleteCommand => new Command<object>(OnDelete);

        public ObservableCollection<Activity> Activities
        {
            get => _activities;
            set => SetProperty(ref _activities, value);
        }
        #endregion Public properties

        #region Command Methods

        private async void OnRefresh()
        {
            await LoadActivitiesAsync();
            // LoadActivitiesAsync catches its own errors, so the spinner is cleared after a failed
            // or offline load as well.
            IsRefreshing = false;
        }

        private async void OnAddActivity()
        {
            // No data is passed, so the editor opens without an activity, while a tap on an item
            // passes the tapped one.
            await _navigationService.NavigateToAsync<ActivityViewModel>();
        }

        private async void OnItemTapped(object itemTappedEventArgs)
        {
            // The argument is the list's tap event args, and only an Activity item leads to
            // navigation.
            if ((itemTappedEventArgs as ItemTappedEventArgs)?.Item is Activity activity)
                await _navigationService.NavigateToAsync<ActivityViewModel>(activity);
        }

        private async void OnDelete(object item)
        {
            // A non-Activity argument or a failed connectivity check returns before the
            // confirmation dialog is shown.
            if (!(item is Activity activity) || !await CheckConnectivityAsync(true))
                return;

            if (await _dialogService.ConfirmAsync(AppResources.DeleteActivity + "?", "", AppResources.ButtonOK, AppResources.ButtonCancel))
            {
                try
                {
                    IsBusy = true;
                    // The "ActivityDeleted" message it sends takes the item off the list.
                    await ActivityViewModel.DeleteActivity(activity.Id, this);
                }
                finally
                {
                    // IsBusy is cleared however DeleteActivity ends.
                    IsBusy = false;
                }
            }
        }
        #endregion Command Methods

        #region Private methods

        private async Task LoadActivitiesAsync()
        {
            try
            {
                // The offline return still passes through finally, which clears IsBusy.
                if (!await CheckConnectivityAsync(true))
                    return;

                IsBusy = true;

                // The culture string is sent with the request, so each load uses the device's
                // current culture.
                ActivitiesDto activitiesDto = await ValbevexApiClient.GetActivitiesAsync(App.UserOid, CultureInfo.CurrentCulture.ToString());
                // Only a user with a profile gets activities; this tab may be built after the user details were sent.
                HasUserData = true;

                // Mapping fills Activities, a bound collection, so it runs on the main thread.
                Device.BeginInvokeOnMainThread(() => _mapper.Map(activitiesDto, this));
            }
            catch (ApiException ex)
            {
                var properties = new Dictionary<string, string> {
                    { "Category", nameof(ActivitiesViewModel) },
                    { "Type", nameof(LoadActivitiesAsync) },
                    { "Message", $"{AppResources.ErrorGettingActivities}. {ex?.Message}" } };
                // A 401 is recorded as an Analytics event rather than a crash, and the error
                // dialog is shown in both cases.
                if (ex.StatusCode == 401)
                    Analytics.TrackEvent("GetActivitiesAsync Unauthorized", properties);
                else
                    Crashes.TrackError(ex, properties);
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingActivities);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(ActivitiesViewModel) },
                    { "Type", nameof(LoadActivitiesAsync) },
                    { "Message", $"{AppResources.ErrorGettingActivities}. {ex.Message}" } });
                await DialogService.ShowDialogAsync(AppResources.ErrorGettingActivities);
            }
            finally
            {
                // Mapping was only queued on the main thread, so IsBusy may be cleared before
                // Activities is updated.
                IsBusy = false;
            }
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return;
            _initialized = true;

            await LoadActivitiesAsync();
        }

        public override async Task DisposeAsync()
        {
            // A second call does nothing, so base disposal and the unsubscribes run once only.
            if (WasDisposed)
                return;

            await base.DisposeAsync();

            MessagingCenter.Unsubscribe<ViewModelBase, int>(this, "ActivityDeleted");
            // The message name must match the Subscribe call exactly, or the subscription stays in
            // place.
            MessagingCenter.Unsubscribe<ViewModelBase, ActivityTimer>(this, "ActvityTimer");
        }
        #endregion Lifecycle Events
    }
}
