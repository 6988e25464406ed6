// The push hub registration the Android head made: on sign-in the phone registers with the notification hub under
// the signed-in user's tag, on sign-out it removes that registration. No hub is reachable, so the registration is
// kept here, written to stderr and announced through Changed.
using System;
using System.Collections.Generic;
using GarleRex.Services;
using Valbevex.Domain;

namespace GarleRex.Platform
{
    public sealed class NotificationHubService : INotificationHubService
    {
        public sealed record Registration(string InstallationId, DevicePlatform Platform, IReadOnlyList<string> Tags, DateTimeOffset Registered);

        /// <summary>One id per installation; each start of the phone is a new one.</summary>
        readonly string _installationId = Guid.NewGuid().ToString("N");

        /// <summary>The registration the hub holds for this phone; null when there is none.</summary>
        public Registration Current { get; private set; }

        public event EventHandler<Registration> Changed;

        public void RegisterUserWithHub()
        {
            var oid = new SettingsService().GetUserOid();
            Set(new Registration(_installationId, DevicePlatform.Android,
                oid == Guid.Empty ? Array.Empty<string>() : new[] { $"userId:{oid}" }, DateTimeOffset.UtcNow));
        }

        public void UnregisterUserWithHub() => Set(null);

        void Set(Registration registration)
        {
            Current = registration;
            Console.Error.WriteLine(registration == null ? $"[NotificationHub] {_installationId} removed"
                : $"[NotificationHub] {_installationId} {registration.Platform} registered [{string.Join(", ", registration.Tags)}]");
            Changed?.Invoke(this, registration);
        }
    }
}
