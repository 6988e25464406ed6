/*
 * Contract for reading the device's contacts, returned inside a service result; passing true asks
 * for only contacts that have an email.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarleRex.Models;
using Xamarin.Essentials;

namespace GarleRex.Services
{
    public interface IContactService
    {
        Task<IServiceTaskResult<ObservableCollection<Contact>>> GetContactsAsync(bool filterWithEmailOnly = false);
    }
}
