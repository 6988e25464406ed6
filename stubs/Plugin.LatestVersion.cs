// Stands in for Plugin.LatestVersion (Xam.Plugin.LatestVersion): compares the running app's version with the
// version the store offers, which the host or a test sets in AppStore.Version (null: the store offers the
// installed version). Opening the store page is only counted in AppStore.OpenedCount and reported on stderr.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Plugin.LatestVersion
{
    public interface ILatestVersion
    {
        Task<bool> IsUsingLatestVersion();
        Task OpenAppInStore();
    }

    public static class CrossLatestVersion
    {
        public static ILatestVersion Current { get; } = new AppStore();
    }

    public sealed class AppStore : ILatestVersion
    {
        static int _opened;

        public static string Version { get; set; }
        public static int OpenedCount => _opened;

        static string Installed => (Application.Current?.GetType().Assembly.GetName().Version ?? new System.Version(1, 0)).ToString();

        public Task<bool> IsUsingLatestVersion() =>
            Task.FromResult(System.Version.Parse(Version ?? Installed).CompareTo(System.Version.Parse(Installed)) <= 0);

        public Task OpenAppInStore()
        {
            Interlocked.Increment(ref _opened);
            Console.Error.WriteLine($"[Store] open the app's store page (installed {Installed}, store {Version ?? Installed})");
            return Task.CompletedTask;
        }
    }
}
