using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// One person of the circle list: a member of my circle (CircleMember), the owner of a circle I
    /// am in (MemberOfCircle), both, or my invite to an email nobody has signed in with yet.
    /// </summary>
    public class CircleItemViewModel : ViewModelBase
    {
        #region Private fields
        private CircleItemDto _circleItemDto;
        private bool _isProcessing;
        #endregion Private fields

        #region Constructor

        public CircleItemViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IMediaViewerService mediaService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            MediaService = mediaService;

            // Every refresh of the user details republishes the circle; this page keeps its own row.
            MessagingCenter.Subscribe<ViewModelBase, List<CircleItemDto>>(this, "CircleItemDtos", (sender, items) =>
            {
                var item = items.FirstOrDefault(IsSameItem);
                if (item != null)
                {
                    Device.BeginInvokeOnMainThread(() => CircleItemDto = item);
                }
            });
        }
        #endregion Constructor

        #region Public properties

        public ICommand RefreshCommand => new Command(OnRefresh);
        public ICommand ActionCommand => new Command(OnRemove);
        public ICommand ResendCommand => new Command(async () => await _navigationService.NavigateToAsync<ResendInviteViewModel>(CircleItemDto));
        public ICommand AcknowledgeHelpRequestCommand => new Command(OnAcknowledgeHelpRequest);
        public ICommand AcceptCommand => new Command(() => OnCircleAction(CircleAction.Accept));
        public ICommand DeclineCommand => new Command(() => OnCircleAction(CircleAction.Decline));
        public ICommand InviteCommand => new Command(async () => await _navigationService.NavigateToAsync<CircleInviteViewModel>(CircleItemDto));
        public ICommand ShowHistoryCommand => new Command(async () => await _navigationService.NavigateToAsync<CircleMemberHistoryViewModel>(CircleItemDto));
        public ICommand ShowSettingsCommand => new Command(async () => await _navigationService.NavigateToAsync<CircleMemberSettingsViewModel>(CircleItemDto));

        public IMediaViewerService MediaService { get; }

        /// <summary>
        /// Setting it re-reads every flag below.
        /// </summary>
        public CircleItemDto CircleItemDto
        {
            get => _circleItemDto;
            set
            {
                _circleItemDto = value;
                Title = value?.FullName;
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// The other person; an invite has nobody yet (its User is me, the circle's owner).
        /// </summary>
        private User Person => CircleItemDto?.CircleInvite == null ? CircleItemDto?.CircleMemberBase?.User : null;

        public Guid? Oid => Person?.Oid;
        public Guid? ProfileImageId => Person?.ProfileImageId;
        public string ActionText => AppResources.ButtonRemove;

        public string StatusMessage => AppResources.ResourceManager.GetString($"Status_{CircleItemDto?.CircleMember?.Status ?? CircleItemDto?.MemberOfCircle?.Status ?? CircleStatus.Pending}");

        /// <summary>
        /// My invite, to an email or to a user who has not answered yet.
        /// </summary>
        public bool ShowResend => CircleItemDto?.CircleInvite != null || CircleItemDto?.CircleMember?.Status == CircleStatus.Pending;
        public bool ShowAcknowledgeButton => CircleItemDto?.HasRequestedHelp == true && !CircleItemDto.HelpRequestWasAcknowledged;
        public bool ShowAcceptDeclineButtons => CircleItemDto?.MemberOfCircle?.Status == CircleStatus.Pending;
        /// <summary>
        /// I am in their circle and they are not in mine yet.
        /// </summary>
        public bool ShowReciprocalInvite => CircleItemDto?.MemberOfCircle != null && CircleItemDto.CircleMember == null;
        /// <summary>
        /// Either circle holds the other; the history page tells whether they share it with me.
        /// </summary>
        public bool ShowHistory => CircleItemDto?.CircleMember?.Status == CircleStatus.Accepted || CircleItemDto?.MemberOfCircle?.Status == CircleStatus.Accepted;
        public bool ShowSettings => CircleItemDto?.CircleMember != null;
        #endregion Public properties

        #region Command Methods

        private async void OnRefresh()
        {
            if (await CheckConnectivityAsync())
            {
                await GetUserDetailsAsync();
            }
            IsRefreshing = false;
        }

        private async void OnCircleAction(CircleAction circleAction)
        {
            if (_isProcessing)
                return;
            _isProcessing = true;
            await CircleActionAsync(this, "ProcessCircleActionAsync", culture => ValbevexApiClient.ProcessCircleActionAsync(App.UserOid, circleAction, CircleItemDto.MemberOfCircle.Id, culture));
            _isProcessing = false;
        }

        private async void OnAcknowledgeHelpRequest()
        {
            if (_isProcessing)
                return;
            _isProcessing = true;
            await CircleActionAsync(this, "AcknowledgeHelpRequestAsync", culture => ValbevexApiClient.AcknowledgeHelpRequestAsync(App.UserOid, Person.Oid, culture));
            _isProcessing = false;
        }

        private async void OnRemove()
        {
            if (CircleItemDto != null && await DeleteCircleItem(CircleItemDto, this))
            {
                await _navigationService.NavigateBackAsync();
            }
        }
        #endregion Command Methods

        #region Public methods

        /// <summary>
        /// Shared by the circle screens: asks, then removes my member or invite, or leaves their
        /// circle when they are not in mine. True only on success.
        /// </summary>
        public static async Task<bool> DeleteCircleItem(CircleItemDto item, ViewModelBase view)
        {
            if (!await view.CheckConnectivityAsync(true))
                return false;

            if (!await view.DialogService.ConfirmAsync(string.Format(AppResources.RemoveCircleItem, item.FullName) + "?", "", AppResources.ButtonOK, AppResources.ButtonCancel))
                return false;

            return await CircleActionAsync(view, "DeleteCircleMemberOrInviteAsync", culture => view.ValbevexApiClient.DeleteCircleMemberOrInviteAsync(App.UserOid, item.CircleMemberBase.Id, culture));
        }

        /// <summary>
        /// Runs one circle call for any circle screen, then refreshes the user details, which
        /// republishes the circle. True only on success; every failure has shown a dialog.
        /// </summary>
        public static async Task<bool> CircleActionAsync(ViewModelBase view, string apiCall, Func<string, Task> call)
        {
            if (!await view.CheckConnectivityAsync(true))
                return false;

            return await view.CallAndRefreshUserDetailsAsync(apiCall, AppResources.ErrorCircleAction, () => call(CultureInfo.CurrentCulture.ToString()));
        }
        #endregion Public methods

        #region Private methods

        private bool IsSameItem(CircleItemDto item)
        {
            return _circleItemDto?.CircleInvite != null
                ? item.CircleInvite?.Id == _circleItemDto.CircleInvite.Id
                : item.CircleInvite == null && item.MemberId == _circleItemDto?.MemberId;
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            await base.DisposeAsync();
            MessagingCenter.Unsubscribe<ViewModelBase, List<CircleItemDto>>(this, "CircleItemDtos");
        }

        public override Task InitializeAsync(object data)
        {
            CircleItemDto = data as CircleItemDto;
            return Task.FromResult(0);
        }
        #endregion Lifecycle Events
    }
}
