/*
 * Loads one circle item passed in at navigation into an editable form, then sends that invite
 * again with the edited message. InitializeAsync copies the item's id, name, email and message
 * into a field and bindable properties. ResendCommand runs OnResend, which hands a culture-taking
 * API call to CircleItemViewModel.CircleActionAsync and goes back a page only when that returns
 * true. The _isSending flag drops repeat taps while a resend is still being awaited.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Sends my unanswered invite (the CircleItemDto parameter) again, with a new message.
    /// </summary>
    public class ResendInviteViewModel : ViewModelBase
    {
        #region Private fields
        /// <summary>
        /// Set only by InitializeAsync, and it is the id sent with every resend, so InitializeAsync
        /// must run before ResendCommand is used.
        /// </summary>
        private Guid _inviteId;
        private string _fullName, _email, _inviteMessage;
        private bool _isSending;
        #endregion Private fields

        #region Constructor

        public ResendInviteViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.ResendInviteTitle;
        }
        #endregion Constructor

        #region Public properties

        public ICommand ResendCommand => new Command(OnResend);
        public ICommand CancelCommand => new Command(async () => await _navigationService.NavigateBackAsync());

        public string FullName
        {
            get => _fullName;
            set => SetProperty(ref _fullName, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string InviteMessage
        {
            get => _inviteMessage;
            set => SetProperty(ref _inviteMessage, value);
        }
        #endregion Public properties

        #region Command Methods

        /// <summary>
        /// The flag is set before the first await, so a second tap that arrives while the call is
        /// running returns at once instead of sending the invite twice.
        /// </summary>
        private async void OnResend()
        {
            if (_isSending)
                return;
            _isSending = true;

            // The API call is wrapped in a lambda so CircleActionAsync can supply the culture
            // string; the name string travels with it, and only a true result closes the page.
            if (await CircleItemViewModel.CircleActionAsync(this, "ResendCircleInviteAsync", culture => ValbevexApiClient.ResendCircleInviteAsync(App.UserOid, _inviteId, InviteMessage, culture)))
            {
                await _navigationService.NavigateBackAsync();
            }
            _isSending = false;
        }
        #endregion Command Methods

        #region Lifecycle Events

        public override Task InitializeAsync(object data)
        {
            if (data is CircleItemDto circleItemDto)
            {
                _inviteId = circleItemDto.CircleMemberBase.Id;
                FullName = circleItemDto.FullName;
                // A pending invite carries its own email; otherwise the member's email is used,
                // and Email is null when neither is present.
                Email = circleItemDto.CircleInvite?.Email ?? circleItemDto.CircleMember?.Member?.Email;
                InviteMessage = circleItemDto.CircleMemberBase.InviteMessage;
            }
            // Nothing in this method is awaited, so an already completed task is returned.
            return Task.FromResult(0);
        }
        #endregion Lifecycle Events
    }
}
