using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System.Threading.Tasks;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Valbevex.Domain.Interfaces;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// What I share with a member of my circle (the CircleItemDto parameter), and their removal.
    /// </summary>
    public class CircleMemberSettingsViewModel : ViewModelBase, ICircleMemberSettings
    {
        #region Private fields
        /// <summary>
        /// The list entry given on initialize; its CircleMember supplies both the starting
        /// permissions and the id that Save updates.
        /// </summary>
        private CircleItemDto _circleItemDto;
        private bool _hasWellnessCheck, _shareMyHistory, _notifyOnOverdueActivity, _callOnOverdueActivity, _notifyOnHelpRequest, _callOnHelpRequest, _shareGPS, _notifyOnOverdueWellnessCheck, _callOnOverdueWellnessCheck;
        /// <summary>
        /// Raised during a save so repeated taps send only one update.
        /// </summary>
        private bool _isSaving;
        #endregion Private fields

        #region Constructor

        public CircleMemberSettingsViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.CircleMemberSettingsTitle;
        }
        #endregion Constructor

        #region Public properties

        public ICommand SaveCommand => new Command(OnSave);
        /// <summary>
        /// Goes back with the same argument Save uses after success, leaving the permissions on the
        /// server unchanged.
        /// </summary>
        public ICommand CancelCommand => new Command(async () => await _navigationService.NavigateBackAsync(1));
        public ICommand DeleteCommand => new Command(OnDelete);

        public CircleItemDto CircleItemDto
        {
            get => _circleItemDto;
            set => SetProperty(ref _circleItemDto, value);
        }

        /// <summary>
        /// Read from App.UserHasWellnessCheck on initialize; it is not among the flags sent on
        /// save.
        /// </summary>
        public bool HasWellnessCheck
        {
            get => _hasWellnessCheck;
            set => SetProperty(ref _hasWellnessCheck, value);
        }
        #endregion Public properties

        #region Public interface properties
        /// <summary>
        /// Filled by AssignPermissions on initialize and read by GetPermissions on save, so these
        /// properties carry the whole edited state.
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

        private async void OnSave()
        {
            if (_isSaving)
                return;
            _isSaving = true;

            // Sends the member's id and the flags as they stand now, with the culture supplied by
            // CircleActionAsync. Only a true result leaves the page; on false the edits stay on
            // screen.
            if (await CircleItemViewModel.CircleActionAsync(this, "CircleUpdatePermissionsAsync", culture => ValbevexApiClient.CircleUpdatePermissionsAsync(App.UserOid, CircleItemDto.CircleMember.Id, this.GetPermissions(), culture)))
            {
                await _navigationService.NavigateBackAsync(1);
            }
            // Lowered whether the save succeeded or not.
            _isSaving = false;
        }

        private async void OnDelete()
        {
            // The member's page underneath is gone with the member.
            if (await CircleItemViewModel.DeleteCircleItem(CircleItemDto, this))
            {
                // Deleting goes back two pages, and only when DeleteCircleItem returns true;
                // otherwise the page stays.
                await _navigationService.NavigateBackAsync(2);
            }
        }
        #endregion Command Methods

        #region Lifecycle Events

        public override Task InitializeAsync(object data)
        {
            HasWellnessCheck = App.UserHasWellnessCheck;
            CircleItemDto = data as CircleItemDto;
            // A missing DTO or member gives 0, which leaves every flag off rather than failing.
            this.AssignPermissions(CircleItemDto?.CircleMember?.Permissions ?? 0);
            return Task.FromResult(0);
        }
        #endregion Lifecycle Events
    }
}
