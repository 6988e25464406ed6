// Stands in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes:
// keeps the started key, the tracked events and the tracked errors in memory (readable by the host
// and tests) and writes each as one line to stderr instead of sending it to the service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<string> _started = new();

        /// <summary>Every app secret Start was called with, in order.</summary>
        public static IReadOnlyList<string> StartedKeys { get { lock (_started) return _started.ToList(); } }

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_started) _started.Add(appSecret);
            Console.Error.WriteLine($"[AppCenter] start {appSecret} ({string.Join(", ", services.Select(s => s.Name))})");
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join("; ", properties.Select(p => $"{p.Key}={p.Value}")) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public sealed record TrackedEvent(string Name, IDictionary<string, string> Properties);

    public static class Analytics
    {
        static readonly List<TrackedEvent> _events = new();

        public static IReadOnlyList<TrackedEvent> Events { get { lock (_events) return _events.ToList(); } }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (_events) _events.Add(new TrackedEvent(name, properties));
            Console.Error.WriteLine($"[Analytics] {name}{AppCenter.Format(properties)}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public sealed record TrackedError(Exception Exception, IDictionary<string, string> Properties);

    public static class Crashes
    {
        static readonly List<TrackedError> _errors = new();

        public static IReadOnlyList<TrackedError> Errors { get { lock (_errors) return _errors.ToList(); } }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (_errors) _errors.Add(new TrackedError(exception, properties));
            Console.Error.WriteLine($"[Crashes] {exception?.GetType().Name}: {exception?.Message}{AppCenter.Format(properties)}");
        }
    }
}
