/*
 * Looks up an application-level resource by key and returns it typed; an empty key, a missing key
 * or a value of another type all give default(T).
 */
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    public static class StyleHelper
    {
        public static T FindResource<T>(string resourceKey)
        {
            if (string.IsNullOrEmpty(resourceKey))
            {
                return default(T);
            }

            if (Application.Current.Resources.TryGetValue(resourceKey, out object resultObject) && resultObject is T result)
            {
                return result;
            }

            return default(T);
        }
    }
}
