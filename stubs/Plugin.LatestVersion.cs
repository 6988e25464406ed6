// Stands in for Plugin.LatestVersion (Xam.Plugin.LatestVersion): compares the running app's version with the
// version the store offers, which the host or a test sets in AppStore.Version (null: the store offers the
// installed version). Opening the store page is only reported to the host (Xamarin.Essentials.DeviceActions).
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
        public static string Version { get; set; }

        static string Installed => (Application.Current?.GetType().Assembly.GetName().Version ?? new System.Version(1, 0)).ToString();

        public Task<bool> IsUsingLatestVersion() =>
            Task.FromResult(System.Version.Parse(Version ?? Installed).CompareTo(System.Version.Parse(Installed)) <= 0);

        public Task OpenAppInStore() =>
            Xamarin.Essentials.DeviceActions.Report("store", $"the app's page (installed {Installed}, store {Version ?? Installed})");
    }
}
