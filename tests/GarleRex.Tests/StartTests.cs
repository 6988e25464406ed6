/*
 * Walks the start-up path: the login page appears first. With network access cut, re-running
 * navigation start-up shows the internet-required page. Retry after restoring access returns to
 * login, and signing in reaches the main page with a populated side menu.
 */
using System.Threading.Tasks;
using GarleRex.Platform;
using GarleRex.ViewModels;
using GarleRex.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xunit;

namespace GarleRex.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task Start_ShowsInternetRequiredThenLoginThenMainTabs()
        {
            await using var phone = await Phone.StartAsync();
            Assert.IsType<LoginView>(phone.CurrentPage);

            Connectivity.SetNetworkAccess(NetworkAccess.None);
            // Start-up navigation is run again so it sees the network access cut just above.
            await Phone.OnMainAsync(() => GarleRex.Boostrap.AppContainer.Resolve<GarleRex.Services.INavigationService>().InitializeAsync());
            var offline = await phone.ViewModelAsync<InternetRequiredViewModel>();

            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            await Phone.TapAsync(offline.RetryCommand);
            await Phone.WaitAsync(() => phone.CurrentPage is LoginView);

            await phone.SignInAsync("ann@example.com", "Ann");
            Assert.IsType<UserStatusView>(phone.CurrentPage);
            var menu = await PhonePlatform.InvokeAsync(() => ((MasterDetailView)Application.Current.MainPage).Flyout.BindingContext as MenuViewModel);
            // The side menu fills asynchronously. The signed-in user is expected to appear there
            // as "Ann Tester".
            await Phone.WaitAsync(() => menu.MenuItems.Count > 0 && menu.UserName == "Ann Tester");
        }

    }
}
