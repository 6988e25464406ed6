/*
 * Gathers a name, an email, an optional message and the share flags for a circle invite, then
 * sends the invite through the API client. The person's fields can be typed in, filled from a
 * contact picked on ContactSelectViewModel (which arrives as a "ContactSelected" message
 * subscribed to in the constructor), or filled from a CircleItemDto given to InitializeAsync. On
 * send, the form is validated and mapped onto a CircleInviteDto with AutoMapper. The DTO is then
 * stamped with the user's oid and with the permissions built from the ICircleMemberSettings flags.
 * The page closes only when the call reports success, and DisposeAsync removes the message
 * subscription.
 */
using AutoMapper;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Validations;
using GarleRex.ViewModels.Base;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Valbevex.Domain.Interfaces;
using Valbevex.Domain.Models;
using Xamarin.Forms;
using Contact = Xamarin.Essentials.Contact;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Invites someone to my circle with what I share with them. A CircleItemDto parameter
    /// (the reciprocal invite) fills in that person.
    /// </summary>
    public class CircleInviteViewModel : ViewModelBase, ICircleMemberSettings
    {
        #region Private fields
        /// <summary>
        /// Used only in OnSend, to copy this view model onto a CircleInviteDto.
        /// </summary>
        private readonly IMapper _mapper;
        private string _inviteMessage;
        /// <summary>
        /// Backing fields for the flag properties. All but the first back the ICircleMemberSettings
        /// members that GetPermissions reads when the invite is built.
        /// </summary>
        private bool _hasWellnessCheck, _shareMyHistory, _notifyOnOverdueActivity, _callOnOverdueActivity, _notifyOnHelpRequest, _callOnHelpRequest, _shareGPS, _notifyOnOverdueWellnessCheck, _callOnOverdueWellnessCheck;
        /// <summary>
        /// Set while a send is under way, so a second tap before the first call returns does
        /// nothing.
        /// </summary>
        private bool _isSending;
        #endregion Private fields

        #region Constructor

        public CircleInviteViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IMapper mapper)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.CircleInviteTitle;
            _mapper = mapper;

            // The sender type ViewModelBase and the message name must match the Send in
            // ContactSelectViewModel, or the handler never runs. Each selection overwrites all
            // three fields.
            MessagingCenter.Subscribe<ViewModelBase, Contact>(this, "ContactSelected", (sender, contact) =>
            {
                FirstName.Value = contact.GivenName;
                LastName.Value = contact.FamilyName;
                // Only the contact's first email is taken. A contact with none leaves Email null,
                // so the required rule fails on send.
                Email.Value = contact.Emails.FirstOrDefault()?.EmailAddress;
            });
        }
        #endregion Constructor

        #region Public properties

        /// <summary>
        /// The picked contact comes back through the "ContactSelected" message, not as a navigation
        /// result.
        /// </summary>
        public ICommand SelectContactCommand => new Command(async () => await _navigationService.NavigateToAsync<ContactSelectViewModel>());
        public ICommand SendCommand => new Command(OnSend);
        public ICommand CancelCommand => new Command(async () => await _navigationService.NavigateBackAsync());

        public ValidatableObject<string> FirstName { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> LastName { get; set; } = new ValidatableObject<string>();
        public ValidatableObject<string> Email { get; set; } = new ValidatableObject<string>();

        public string InviteMessage
        {
            get => _inviteMessage;
            set => SetProperty(ref _inviteMessage, value);
        }

        /// <summary>
        /// Not part of the interface and not part of the invite; it is read from
        /// App.UserHasWellnessCheck each time the page initializes.
        /// </summary>
        public bool HasWellnessCheck
        {
            get => _hasWellnessCheck;
            set => SetProperty(ref _hasWellnessCheck, value);
        }
        #endregion Public properties

        #region Public interface properties
        /// <summary>
        /// These flags start false on a new invite and are turned into GrantedPermission by
        /// GetPermissions in OnSend.
        /// </summary>
        public bool ShareMyHistory { get => _shareMyHistory; set => SetProperty(ref _shareMyHistory, value); }
        public bool NotifyOnOverdueActivity { get => _notifyOnOverdueActivity; set => SetProperty(ref _notifyOnOverdueActivity, value); }
        public bool CallOnOverdueActivity { get => _callOnOverdueActivity; set => SetProperty(ref _callOnOverdueActivity, value); }
        public bool NotifyOnHelpRequest { get => _notifyOnHelpRequest; set => SetProperty(ref _notifyOnHelpRequest, value); }
        public bool CallOnHelpRequest { get => _callOnHelpRequest; set => SetProperty(ref _callOnHelpRequest, value); }
        public bool ShareGPS { get => _shareGPS; set => SetProperty(ref _shareGPS, value); }
        public bool NotifyOnOverdueWellnessCheck { get => _notifyOnOverdueWellnessCheck; set => SetProperty(ref _notifyOnOverdueWellnessCheck, value); }
        public bool CallOnOverdueWellnessCheck { get => _callOnOverdueWellnessCheck; set => SetProperty(ref _callOnOverdueWellnessCheck, value); }
        #endregion Public interface properties

        #region Command Methods

        private async void OnSend()
        {
            // If a send is already in progress the tap is dropped. Otherwise the guard is raised
            // before any await, so a quick second tap sees it.
            if (_isSending)
                return;
            _isSending = true;

            // Validate checks the rules added in AddValidations. On failure a dialog asks the user
            // to review the form, and the page stays open with what was entered.
            if (!Validate())
            {
                await _dialogService.ShowDialogAsync($"{AppResources.ReviewForm}.");
            }
            else
            {
                // The map comes first and the two assignments follow it, so the oid and
                // permissions set here replace whatever the mapping put in those members.
                var dto = _mapper.Map<CircleInviteDto>(this);
                dto.Oid = App.UserOid;
                dto.GrantedPermission = this.GetPermissions();

                // CircleActionAsync is given the operation name and a lambda that makes the API
                // call with the culture it supplies. Only a true result closes the page; on false
                // the form stays for another try.
                if (await CircleItemViewModel.CircleActionAsync(this, "CircleCreateInviteAsync", culture => ValbevexApiClient.CircleCreateInviteAsync(App.UserOid, culture, dto)))
                {
                    await _navigationService.NavigateBackAsync();
                }
            }
            // The guard is lowered on both paths: after a validation failure and after the call.
            _isSending = false;
        }
        #endregion Command Methods

        #region Validation

        /// <summary>
        /// Only the three person fields are required; the message and the flags may be left empty
        /// or off.
        /// </summary>
        protected override void AddValidations()
        {
            FirstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.FirstName} {AppResources.IsRequired}." });
            LastName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.LastName} {AppResources.IsRequired}." });
            Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = $"{AppResources.Email} {AppResources.IsRequired}." });
        }
        #endregion Validation

        #region Lifecycle Events

        public override async Task DisposeAsync()
        {
            // A second dispose returns at once, so the base is not disposed twice.
            if (WasDisposed)
                return;

            await base.DisposeAsync();
            // The unsubscribe uses the same type arguments and message name as the subscribe.
            // Without it this instance would keep receiving contact selections after the page is
            // gone.
            MessagingCenter.Unsubscribe<ViewModelBase, Contact>(this, "ContactSelected");
        }

        public override Task InitializeAsync(object data)
        {
            HasWellnessCheck = App.UserHasWellnessCheck;

            // The reciprocal invite: the owner of the circle I am in.
            if (data is CircleItemDto circleItemDto && circleItemDto.CircleMemberBase?.User is User user)
            {
                FirstName.Value = user.FirstName;
                LastName.Value = user.LastName;
                Email.Value = user.Email;
            }
            // Nothing is awaited here, so an already completed task is returned.
            return Task.FromResult(0);
        }
        #endregion Lifecycle Events
    }
}
