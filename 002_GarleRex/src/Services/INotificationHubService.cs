/*
 * Declares calls to register and unregister the user with the hub; neither takes arguments.
 */
namespace GarleRex.Services
{
    public interface INotificationHubService
    {
        void RegisterUserWithHub();

        void UnregisterUserWithHub();
    }
}
