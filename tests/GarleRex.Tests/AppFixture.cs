using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Helpers;
using GarleRex.Platform;
using GarleRex.Services;
using GarleRex.Views;
using Microsoft.Identity.Client;
using Valbevex.Api;
using Valbevex.Domain.Models;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarleRex.Tests
{
    /// <summary>
    /// One phone for a test: the platform stand-in, the API stand-in in-process on a free port,
    /// a fresh preferences file, and the App created on the main thread.
    /// </summary>
    public sealed class Phone : IAsyncDisposable
    {
        public ValbevexApiServer Api { get; private set; }
        public App App { get; private set; }

        public static async Task<Phone> StartAsync(params string[] proEmails)
        {
            PhonePlatform.Start();
            Xamarin.Essentials.Preferences.FilePath = Path.Combine(Path.GetTempPath(), $"garlerex-test-{Guid.NewGuid():N}.json");
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
            Xamarin.Essentials.Geolocation.Position = new Xamarin.Essentials.Location(45.5, -73.6);
            Tsunami.Essentials.Xamarin.BluetoothDevices.Reset();
            TokenRefreshHandler.ClearCachedToken();
            var appId = PCLAppConfig.ConfigurationManager.AppSettings["AzureAdB2C_ApplicationID"];
            var tokenCache = PublicClientApplicationBuilder.Create(appId).WithB2CAuthority("https://b2c.example/tfp/x/").WithRedirectUri($"msal{appId}://auth").Build();
            foreach (var account in await tokenCache.GetAccountsAsync())
                await tokenCache.RemoveAsync(account);
            var phone = new Phone { Api = await ValbevexApiServer.StartAsync(0, ["--ProEmails", string.Join(",", proEmails)]) };
            PCLAppConfig.ConfigurationManager.AppSettings["ApiBaseUrl"] = phone.Api.BaseUrl;
            phone.App = await PhonePlatform.InvokeAsync(() => new App());
            await PhonePlatform.WaitIdleAsync();
            return phone;
        }

        /// <summary>
        /// Signs the account in through the sign-in stand-in, creates its profile through the API
        /// when it has none, stores its oid and opens the main tabs, as a returning user would see.
        /// </summary>
        public async Task<Guid> SignInAsync(string email, string firstName, string lastName = "Tester")
        {
            SignInPage.Email = email;
            SignInPage.Name = $"{firstName} {lastName}";
            await OnMainAsync(async () =>
            {
                var auth = AppContainer.Resolve<IAuthenticationService>();
                await auth.LoginAsync();
                var client = AppContainer.Resolve<IValbevexApiClientService>().GetClient();
                var oid = auth.GetAuthenticationOid();
                try
                {
                    await client.GetUserOidAsync("en-US");
                }
                catch (ApiException ex) when (ex.StatusCode == 404)
                {
                    await client.UserCreateAsync("en-US", new UserDto { Oid = oid, Email = email, FirstName = firstName, LastName = lastName, CountryCode = "CA", RegionCode = "QC", City = "Montreal", DateOfBirth = new DateTime(1990, 1, 1) });
                }
                AppContainer.Resolve<ISettingsService>().SetUserOid(oid);
                await AppContainer.Resolve<INavigationService>().InitializeAsync();
            });
            await WaitAsync(() => CurrentPage is not LoginView);
            return App.UserOid;
        }

        /// <summary>The page on top: a modal, else the selected tab's top page, else the main page.</summary>
        public Page CurrentPage => PhonePlatform.IsMainThread ? TopPage() : PhonePlatform.InvokeAsync(TopPage).Result;

        static Page TopPage()
        {
            var main = Application.Current.MainPage;
            if (main.Navigation.ModalStack.Count > 0) return main.Navigation.ModalStack.Last();
            if (main is MasterDetailView md && md.TabbedView.CurrentPage is NavigationPage nav) return nav.CurrentPage;
            return main;
        }

        /// <summary>The view model of the page on top, once it has one of that type.</summary>
        public async Task<T> ViewModelAsync<T>() where T : class
        {
            await WaitAsync(() => CurrentPage.BindingContext is T);
            await PhonePlatform.WaitIdleAsync();
            return (T)CurrentPage.BindingContext;
        }

        public static Task OnMainAsync(Func<Task> action) => PhonePlatform.InvokeAsync(action);

        public static Task<T> OnMainAsync<T>(Func<Task<T>> action) => PhonePlatform.InvokeAsync(action);

        /// <summary>Runs a command on the main thread, as a tap would, and waits until the work it started is done.</summary>
        public static async Task TapAsync(System.Windows.Input.ICommand command, object parameter = null)
        {
            await PhonePlatform.InvokeAsync(() => command.Execute(parameter));
            await PhonePlatform.WaitIdleAsync();
        }

        /// <summary>Taps the menu entry of that type once the menu shows it; the entry is picked on the main thread, where the menu is rebuilt.</summary>
        public static async Task TapMenuItemAsync(System.Windows.Input.ICommand command, System.Collections.Generic.IList<GarleRex.Models.MenuItem> items, GarleRex.Enumerations.MenuItemType type)
        {
            await WaitAsync(() => items.Any(m => m.MenuItemType == type));
            var item = await PhonePlatform.InvokeAsync(() => items.First(m => m.MenuItemType == type));
            await TapAsync(command, new ItemTappedEventArgs(null, item, 0));
        }

        /// <summary>Waits until the condition holds (read on the main thread, where bound state changes), letting the background work run.</summary>
        public static async Task WaitAsync(Func<bool> condition, int seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!await PhonePlatform.InvokeAsync(condition))
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("The expected state was not reached.");
                await Task.Delay(20);
                await PhonePlatform.WaitIdleAsync();
            }
        }

        /// <summary>Presses OK (or Cancel) on the dialog shown, once it is shown.</summary>
        public static async Task<Acr.UserDialogs.Dialog> AnswerAsync(bool ok)
        {
            await WaitAsync(() => Acr.UserDialogs.DialogHost.Current != null);
            var dialog = Acr.UserDialogs.DialogHost.Current;
            Acr.UserDialogs.DialogHost.Answer(ok);
            await PhonePlatform.WaitIdleAsync();
            return dialog;
        }

        public async ValueTask DisposeAsync()
        {
            while (Acr.UserDialogs.DialogHost.Answer(false)) { }
            await OnMainAsync(() => NavigationService.DisposePageAsync(Application.Current.MainPage));
            // A singleton listening for the photo source page; the next phone's pick must reach only its own.
            await AppContainer.Resolve<IMediaViewerService>().DisposeAsync();
            await PhonePlatform.WaitIdleAsync();
            await Api.DisposeAsync();
        }
    }
}
