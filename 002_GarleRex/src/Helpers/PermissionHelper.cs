/*
 * Checks a runtime permission and asks the user on the main thread only if it is not already
 * granted. It returns the final status, which can still be something other than granted.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    public static class PermissionHelper
    {
        public static async System.Threading.Tasks.Task<PermissionStatus> CheckAndRequestPermissionAsync<TPermission>() where TPermission : Permissions.BasePermission, new()
        {
            var status = await Permissions.CheckStatusAsync<TPermission>();
            if (status != PermissionStatus.Granted)
            {
                status = await Device.InvokeOnMainThreadAsync<PermissionStatus>(Permissions.RequestAsync<TPermission>);
            }

            return status;
        }
    }
}
