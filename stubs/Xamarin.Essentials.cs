// Stands in for Xamarin.Essentials (the device layer; its build for this machine throws on every call): the
// members the app calls, backed by the phone's state that the host or a test sets: preferences in a JSON file,
// the network switch, the position, the address book, permission answers. Opening a page, the dialer, mail or
// the system settings is reported through DeviceActions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    #region Enums and exceptions
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }
    #endregion

    /// <summary>What the phone was asked to open outside the app, for the host's screen.</summary>
    public static class DeviceActions
    {
        public static string Last { get; private set; }

        public static event EventHandler<string> Requested;

        internal static Task Report(string action, string target)
        {
            Last = $"{action}: {target}";
            Requested?.Invoke(null, Last);
            return Task.CompletedTask;
        }
    }

    public static class Preferences
    {
        static readonly object _lock = new();
        static string _filePath;
        static Dictionary<string, string> _values;

        /// <summary>The JSON file holding the values; by default one in the user's local app data (or temp) folder.</summary>
        public static string FilePath
        {
            get { lock (_lock) return _filePath ??= DefaultPath(); }
            set { lock (_lock) { _filePath = value; _values = null; } }
        }

        static string DefaultPath()
        {
            var dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            var app = (Assembly.GetEntryAssembly() ?? typeof(Preferences).Assembly).GetName().Name;
            return Path.Combine(string.IsNullOrEmpty(dir) ? Path.GetTempPath() : dir, app, "preferences.json");
        }

        static Dictionary<string, string> Values => _values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new();

        public static string Get(string key, string defaultValue)
        {
            lock (_lock) return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            lock (_lock) return Values.TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (_lock)
            {
                // As on the phone, storing null removes the key.
                if (value == null) Values.Remove(key); else Values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
            }
        }

        public static void Set(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        /// <summary>The host's network switch.</summary>
        public static void SetNetworkAccess(NetworkAccess access) => NetworkAccess = access;
    }

    #region Location
    public class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public Location(Location point)
        {
            (Latitude, Longitude, Altitude, Accuracy, Speed, Course, Timestamp) =
                (point.Latitude, point.Longitude, point.Altitude, point.Accuracy, point.Speed, point.Course, point.Timestamp);
        }

        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? Speed { get; set; }
        public double? Course { get; set; }
    }

    public class GeolocationRequest
    {
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        static Location _position, _lastKnown;
        static TaskCompletionSource<bool> _fix = new(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>Location services switch (off: a request throws FeatureNotEnabledException).</summary>
        public static bool IsEnabled { get; set; } = true;

        /// <summary>The phone's position as the host sets it, also its last known one; null while there is no fix.</summary>
        public static Location Position
        {
            get => _position;
            set
            {
                _position = value;
                if (value == null) return;
                _lastKnown = value;
                Interlocked.Exchange(ref _fix, new(TaskCreationOptions.RunContinuationsAsynchronously)).TrySetResult(true);
            }
        }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(_lastKnown == null ? null : new Location(_lastKnown));

        /// <summary>Waits up to the request's timeout for a fix, then returns null as the phone does.</summary>
        public static async Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (!IsEnabled) throw new FeatureNotEnabledException("Location services are not enabled on the device.");
            var fix = _fix.Task;
            if (_position == null && request.Timeout > TimeSpan.Zero) await Task.WhenAny(fix, Task.Delay(request.Timeout));
            if (_position == null) return null;

            var location = new Location(_position) { Timestamp = DateTimeOffset.UtcNow };
            // An Accuracy left unset is filled in this stub from a fixed table keyed by the
            // requested accuracy. For example, Lowest gives 3000, Best gives 1, and Default or
            // Medium give 100. On a phone, the value is the one the device reports with its
            // reading.
            location.Accuracy ??= request.DesiredAccuracy switch
            {
                GeolocationAccuracy.Lowest => 3000, GeolocationAccuracy.Low => 1000, GeolocationAccuracy.High => 10,
                GeolocationAccuracy.Best => 1, _ => 100
            };
            _lastKnown = location;
            return new Location(location);
        }
    }

    public class Placemark { }

    /// <summary>This phone has no geocoder.</summary>
    public static class Geocoding
    {
        /// <summary>
        /// This stub always throws FeatureNotSupportedException. The real Geocoding looks up
        /// placemarks on platforms that support it.
        /// </summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location) =>
            throw new FeatureNotSupportedException("Geocoding is not supported on this device.");
    }
    #endregion

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> _status = new();
        static readonly HashSet<Type> _denied = new();

        /// <summary>The user answers the next prompts for this permission with "deny" (and what was granted is withdrawn).</summary>
        public static void Deny<TPermission>() where TPermission : BasePermission
        {
            lock (_status) { _denied.Add(typeof(TPermission)); _status[typeof(TPermission)] = PermissionStatus.Denied; }
        }

        /// <summary>The user grants the next prompt for this permission again.</summary>
        public static void Allow<TPermission>() where TPermission : BasePermission
        {
            lock (_status) { _denied.Remove(typeof(TPermission)); _status.Remove(typeof(TPermission)); }
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            /// <summary>As on Android: denied until a prompt was granted.</summary>
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                lock (_status) return Task.FromResult(_status.TryGetValue(GetType(), out var status) ? status : PermissionStatus.Denied);
            }

            public virtual Task<PermissionStatus> RequestAsync()
            {
                // No prompt is shown here. The call records and returns Granted unless Deny was
                // called for this permission type, in which case it records and returns Denied.
                // The real RequestAsync asks the user through the system's permission dialog.
                lock (_status) return Task.FromResult(_status[GetType()] = _denied.Contains(GetType()) ? PermissionStatus.Denied : PermissionStatus.Granted);
            }
        }

        public class ContactsRead : BasePermission { }
    }

    #region Contacts
    public class ContactEmail
    {
        public ContactEmail(string emailAddress) => EmailAddress = emailAddress;

        public string EmailAddress { get; set; }

        public override string ToString() => EmailAddress;
    }

    public class Contact
    {
        string _displayName;

        public Contact() { }

        public Contact(string givenName, string familyName, IEnumerable<ContactEmail> emails, string displayName = null)
        {
            (GivenName, FamilyName, _displayName) = (givenName, familyName, displayName);
            Emails.AddRange(emails);
        }

        /// <summary>The name the address book shows; built from the given and family names when none was stored.</summary>
        public string DisplayName
        {
            get => !string.IsNullOrWhiteSpace(_displayName) ? _displayName
                : string.Join(" ", new[] { GivenName, FamilyName }.Where(n => !string.IsNullOrWhiteSpace(n)));
            private set => _displayName = value;
        }

        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public List<ContactEmail> Emails { get; set; } = new();
    }

    public static class Contacts
    {
        /// <summary>The phone's address book when no file is set.</summary>
        public static List<Contact> AddressBook { get; } = new();

        /// <summary>A JSON file: [{"GivenName":"","FamilyName":"","DisplayName":"","Emails":["a@b"]}], read on each call.</summary>
        public static string AddressBookFile { get; set; }

        /// <summary>
        /// The cancellation token is not consulted in this stub. Contacts come from the host's list
        /// or JSON file, not from the phone's contacts store.
        /// </summary>
        public static Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            IEnumerable<Contact> all;
            if (!string.IsNullOrEmpty(AddressBookFile))
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(AddressBookFile));
                string Text(JsonElement e, string name) => e.TryGetProperty(name, out var p) ? p.GetString() : null;
                all = doc.RootElement.EnumerateArray().Select(e => new Contact(Text(e, "GivenName"), Text(e, "FamilyName"),
                    e.TryGetProperty("Emails", out var m) ? m.EnumerateArray().Select(x => new ContactEmail(x.GetString())) : Enumerable.Empty<ContactEmail>(),
                    Text(e, "DisplayName"))).ToList();
            }
            else
            {
                // Copies, so the app's changes stay out of the address book.
                lock (AddressBook) all = AddressBook.Select(c => new Contact(c.GivenName, c.FamilyName,
                    c.Emails.Select(e => new ContactEmail(e.EmailAddress)), c.DisplayName)).ToList();
            }

            return Task.FromResult(all);
        }
    }
    #endregion

    #region Outside the app
    public static class AppInfo
    {
        static Assembly App => Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly;

        /// <summary>
        /// The name is taken from the product attribute or the name of the app's assembly. On a
        /// phone, AppInfo reads it from the installed package's metadata.
        /// </summary>
        public static string Name => App.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? App.GetName().Name;

        public static Version Version => App.GetName().Version ?? new Version(1, 0);

        public static string VersionString => Version.ToString(3);

        public static void ShowSettingsUI() => DeviceActions.Report("settings", Name);
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri) => DeviceActions.Report("browser", uri.AbsoluteUri);
    }

    public static class Email
    {
        /// <summary>
        /// The body is ignored in this stub, and only the recipients and subject are reported. The
        /// real ComposeAsync opens the mail composer with the body filled in.
        /// </summary>
        public static Task ComposeAsync(string subject, string body, params string[] to) =>
            DeviceActions.Report("email", $"{string.Join(", ", to)}: {subject}");
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            DeviceActions.Report("dial", number);
        }
    }

    public static class MainThread
    {
        public static bool IsMainThread => !Device.IsInvokeRequired;

        /// <summary>Runs at once on the main thread, otherwise queues to it.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread) action(); else Device.BeginInvokeOnMainThread(action);
        }
    }
    #endregion
}
