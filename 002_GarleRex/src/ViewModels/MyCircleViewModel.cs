/*
 * Shows the user's circle members and opens a member's page or the invite page. Rows are never set
 * from a call's return value: LoadCircleAsync only checks connectivity and refreshes the user
 * details, and the list changes when a "CircleItemDtos" message arrives, which swaps in a new
 * collection on the main thread. Initialization loads once; pull-to-refresh loads again and ends
 * the refresh spinner.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The circle tab: the rows come from every refresh of the user details ("CircleItemDtos").
    /// </summary>
    public class MyCircleViewModel : ViewModelBase
    {
        #region Private members
        /// <summary>
        /// Starts empty so the list binds to a collection before the first message.
        /// </summary>
        private ObservableCollection<CircleItemDto> _circleItems = new ObservableCollection<CircleItemDto>();
        /// <summary>
        /// Set before the first load, so a second InitializeAsync returns at once.
        /// </summary>
        private bool _initialized;
        #endregion Private members

        #region Constructor

        public MyCircleViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IMediaViewerService mediaService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.TabMyCircle;
            MediaService = mediaService;

            MessagingCenter.Subscribe<ViewModelBase, List<CircleItemDto>>(this, "CircleItemDtos", (sender, items) =>
            {
                // A new collection replaces the old one, so SetProperty raises the change and the
                // list rebinds to the message's items.
                Device.BeginInvokeOnMainThread(() => CircleItems = new ObservableCollection<CircleItemDto>(items));
            });
        }
        #endregion Constructor

        #region Public properties

        public ICommand AddMemberCommand => new Command(async () => await _navigationService.NavigateToAsync<CircleInviteViewModel>());
        public ICommand ItemTappedCommand => new Command(OnItemTapped);
        public ICommand RefreshCommand => new Command(OnRefresh);

        /// <summary>
        /// Read by the row template for the members' pictures.
        /// </summary>
        public IMediaViewerService MediaService { get; }

        public ObservableCollection<CircleItemDto> CircleItems
        {
            get => _circleItems;
            set => SetProperty(ref _circleItems, value);
        }
        #endregion Public properties

        #region Command Methods

        private async void OnItemTapped(object itemTappedEventArgs)
        {
            // Taps on anything but a CircleItemDto are ignored; the tapped item is passed on to
            // the member page.
            if ((itemTappedEventArgs as ItemTappedEventArgs)?.Item is CircleItemDto circleItemDto)
            {
                await _navigationService.NavigateToAsync<CircleItemViewModel>(circleItemDto);
            }
        }

        private async void OnRefresh()
        {
            await LoadCircleAsync();
            // Cleared after the load, which swallows its own errors, so the spinner always stops.
            IsRefreshing = false;
        }
        #endregion Command Methods

        #region Private methods

        private async Task LoadCircleAsync()
        {
            try
            {
                if (await CheckConnectivityAsync())
                {
                    await GetUserDetailsAsync();
                }
            }
            catch (Exception ex)
            {
                // Errors go to crash tracking only; the user sees no dialog and the list keeps its
                // old rows.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(MyCircleViewModel) }, { "Type", nameof(LoadCircleAsync) }, { "Message", $"{AppResources.ErrorGettingUser}. {ex.Message}" } });
            }
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            await base.DisposeAsync();
            // Unsubscribed after the base dispose; the WasDisposed guard keeps this from running
            // twice.
            MessagingCenter.Unsubscribe<ViewModelBase, List<CircleItemDto>>(this, "CircleItemDtos");
        }

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return;
            _initialized = true;

            IsBusy = true;
            await LoadCircleAsync();
            // Always reached, since LoadCircleAsync catches every exception.
            IsBusy = false;
        }
        #endregion Lifecycle Events
    }
}
