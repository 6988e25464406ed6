using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Helpers;
using GarleRex.Models;
using GarleRex.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.Services
{
    /// <summary>
    /// Define a service to access the contacts from the device
    /// </summary>
    public class ContactService : IContactService
    {
        private readonly IDialogService _dialogService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactService"/> class.
        /// </summary>
        /// <param name="dialogService">Dialog service</param>
        /// <param name="settingsService">Settings service</param>
        public ContactService(IDialogService dialogService, ISettingsService settingsService)
        {
            _dialogService = dialogService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Gets the available device contacts excluding the contacts without display name
        /// </summary>
        /// <param name="filterWithEmailOnly">Flag to get contacts with emails only</param>
        /// <returns>Service task result</returns>
        public async Task<IServiceTaskResult<ObservableCollection<Contact>>> GetContactsAsync(bool filterWithEmailOnly = false)
        {
            ObservableCollection<Contact> result = null;

            // The permission is requested only on Android; other platforms go straight to reading
            // contacts.
            if (Device.RuntimePlatform == Device.Android)
            {
                if (await PermissionHelper.CheckAndRequestPermissionAsync<Permissions.ContactsRead>() != PermissionStatus.Granted)
                {
                    _dialogService.ShowToast(AppResources.NoContactsAccess);
                    // A denied permission yields a successful result wrapping null, not an empty
                    // collection, so callers must handle null.
                    return new ServiceTaskResult<ObservableCollection<Contact>>(result);
                }
            }

            // Contacts without a usable display name are always dropped; the e-mail filter applies
            // only when requested.
            var resultFilter = (await Contacts.GetAllAsync()).Where(c => !string.IsNullOrWhiteSpace(c.DisplayName) &&
                                                                         (!filterWithEmailOnly || c.Emails.Count > 0)).ToList();
            // Runs before sorting. The copies it adds have no DisplayName set, so they sort by a
            // null name.
            ExplodeEmails(resultFilter);
            result = new ObservableCollection<Contact>(resultFilter.OrderBy(c => c.DisplayName));

            return new ServiceTaskResult<ObservableCollection<Contact>>(result);
        }

        /// <summary>
        /// Explode the contact list sending the junction of other contacts
        /// to a separate contact
        /// </summary>
        /// <param name="contacts">Contacts to explode</param>
        private void ExplodeEmails(IList<Contact> contacts)
        {
            // A null list is left as is; an empty one passes through unchanged.
            if (contacts == null)
            {
                return;
            }

            // Contacts with more than 1 e-mail
            contacts.Where(c => c.Emails.Count > 1).ToList().ForEach(me =>
            {
                me.Emails.ForEach(e =>
                {
                    var newContact = new Contact { GivenName = me.GivenName, FamilyName = me.FamilyName };
                    newContact.Emails.Add(e);
                    contacts.Add(newContact);
                });
                contacts.Remove(me);
            });
        }
    }
}
