/*
 * Declares handling a received notification and mapping a category string to NotificationCategory.
 */
using Valbevex.Domain;

namespace GarleRex.Services
{
    public interface INotificationService
    {
        void NotificationReceived(Notification notification);

        NotificationCategory GetCategory(string categoryString);
    }
}
