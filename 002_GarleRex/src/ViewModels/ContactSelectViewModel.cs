/*
 * Lists the device's contacts through IContactService, loading once on initialize and again on
 * pull-to-refresh. A tapped contact is sent as the "ContactSelected" message with ViewModelBase as
 * the sender type, which CircleInviteViewModel subscribes to, and then the page goes back.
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
using Xamarin.Forms;
using Contact = Xamarin.Essentials.Contact;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// The device's contacts that have an email; a tap hands the contact to the invite page
    /// ("ContactSelected") and goes back to it.
    /// </summary>
    public class ContactSelectViewModel : ViewModelBase
    {
        #region Private members
        private readonly IContactService _contactService;
        /// <summary>
        /// Replaced as a whole on each load rather than refilled, so the setter's change
        /// notification updates the view.
        /// </summary>
        private ObservableCollection<Contact> _contacts = new ObservableCollection<Contact>();
        private bool _initialized;
        #endregion Private members

        #region Constructor

        public ContactSelectViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService, IContactService contactService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.ContactSelectTitle;
            _contactService = contactService;
        }
        #endregion Constructor

        #region Public properties

        /// <summary>
        /// The refresh indicator is cleared after the load even when it failed, since
        /// LoadContactsAsync catches its own exceptions.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => { await LoadContactsAsync(); IsRefreshing = false; });
        public ICommand ItemTappedCommand => new Command(OnItemTapped);

        public ObservableCollection<Contact> Contacts
        {
            get => _contacts;
            set => SetProperty(ref _contacts, value);
        }
        #endregion Public properties

        #region Command Methods

        private async void OnItemTapped(object itemTappedEventArgs)
        {
            // Taps whose arguments are not ItemTappedEventArgs, or whose item is not a Contact,
            // are ignored.
            if ((itemTappedEventArgs as ItemTappedEventArgs)?.Item is Contact contact)
            {
                // MessagingCenter runs subscribers during Send, so the invite page's fields are
                // filled before it comes back into view.
                MessagingCenter.Send<ViewModelBase, Contact>(this, "ContactSelected", contact);
                await _navigationService.NavigateBackAsync();
            }
        }
        #endregion Command Methods

        #region Private methods

        private async Task LoadContactsAsync()
        {
            try
            {
                // A denied permission gives a null result: no contacts to show.
                var contacts = (await _contactService.GetContactsAsync(true)).Result ?? new ObservableCollection<Contact>();
                // The assignment is made on the main thread because Contacts is bound to the list
                // view.
                Device.BeginInvokeOnMainThread(() => Contacts = contacts);
            }
            catch (Exception ex)
            {
                // A failure is logged and the previously shown contacts stay as they were.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", nameof(ContactSelectViewModel) }, { "Type", nameof(LoadContactsAsync) }, { "Message", $"{AppResources.NoContactsAccess} {ex.Message}" } });
            }
        }
        #endregion Private methods

        #region Lifecycle Events

        public override async Task InitializeAsync(object data)
        {
            // Only the first initialization loads; later ones rely on pull-to-refresh.
            if (_initialized)
                return;
            _initialized = true;

            IsBusy = true;
            await LoadContactsAsync();
            IsBusy = false;
        }
        #endregion Lifecycle Events
    }
}
