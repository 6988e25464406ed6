// Stands in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes:
// writes the started key, each tracked event and each tracked error as one line to stderr instead of
// sending it to the service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            Console.Error.WriteLine($"[AppCenter] start {appSecret} ({string.Join(", ", services.Select(s => s.Name))})");

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join("; ", properties.Select(p => $"{p.Key}={p.Value}")) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"[Analytics] {name}{AppCenter.Format(properties)}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"[Crashes] {exception?.GetType().Name}: {exception?.Message}{AppCenter.Format(properties)}");
    }
}
