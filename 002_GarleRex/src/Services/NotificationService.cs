/*
 * Relays incoming notifications to subscribers through MessagingCenter and converts category names
 * into NotificationCategory values.
 */
using System;
using Xamarin.Forms;
using Valbevex.Domain;

namespace GarleRex.Services
{
    public class NotificationService : INotificationService
    {
        readonly IDialogService _dialogService;
        readonly INavigationService _navigationService;

        public NotificationService(IDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
        }

        public void NotificationReceived(Notification notification)
        {
            // Subscribers must subscribe with the object and Notification type arguments and the
            // exact message name to receive this.
            MessagingCenter.Send<object, Notification>(this, "NotificationReceived", notification);
        }

        /// <summary>
        /// Parsing is case-sensitive and exact. Null, empty or unknown names return Unspecified instead
        /// of throwing.
        /// </summary>
        public NotificationCategory GetCategory(string categoryString)
        {
            NotificationCategory category = NotificationCategory.Unspecified;
            try
            {
                // Enum.Parse also accepts numeric text and comma-separated names, so "7" returns
                // the value 7 even when no member has that value.
                category = (NotificationCategory)Enum.Parse(typeof(NotificationCategory), categoryString);
            }
            catch (Exception)
            {
            }

            return category;
        }
    }
}
