/*
 * Drives the app through the Phone harness against the in-memory API store. Each test starts its
 * own Phone with await using, so no state carries between tests. A test navigates or taps commands
 * on view models, answers the dialogs that come up, and then checks both the view models and the
 * Account records in phone.Api.Store.
 */
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Enumerations;
using GarleRex.Platform;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.Views;
using Valbevex.Domain;
using Xamarin.Forms;
using Xunit;

namespace GarleRex.Tests
{
    public class ActivitiesTests
    {
        /// <summary>
        /// Navigation runs through Phone.OnMainAsync, and only then is the tab's view model
        /// awaited; the first test asserts that a second call returns the same instance.
        /// </summary>
        static async Task<ActivitiesViewModel> OpenActivitiesTabAsync(Phone phone)
        {
            await Phone.OnMainAsync(() => AppContainer.Resolve<INavigationService>().NavigateToTabAsync(TabItemType.Activities));
            return await phone.ViewModelAsync<ActivitiesViewModel>();
        }

        /// <summary>
        /// Counts the pages on the navigation stack of the tab at index 2 on the platform thread; 1
        /// means only the tab's root page is left.
        /// </summary>
        static int ActivitiesTabDepth() => PhonePlatform.InvokeAsync(() =>
            ((MasterDetailView)Application.Current.MainPage).TabbedView.Children[2].Navigation.NavigationStack.Count).Result;

        [Fact]
        public async Task AddStartAndOpen_SavesHikeStartsTimerListsItAndRefusesASecondTimer()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("hal@example.com", "Hal");
            var list = await OpenActivitiesTabAsync(phone);
            await Phone.WaitAsync(() => list.HasUserData);
            Assert.Empty(list.Activities);

            await Phone.TapAsync(list.AddActivityCommand);
            var add = await phone.ViewModelAsync<ActivityViewModel>();
            // Waits for the add page to load its defaults; the preset 1 hour plus Minutes[30] is
            // what gives the Duration of 90 checked below.
            await Phone.WaitAsync(() => add.SelectedHours?.Value is 1);
            await PhonePlatform.InvokeAsync(() => { add.Name = "Hike"; add.SelectedMinutes = add.Minutes[30]; add.HighRisk = true; });
            await Phone.TapAsync(add.StartCommand);

            // After Start the app shows UserStatusView, and the activity page has been popped off
            // the tab's stack.
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            Assert.Equal(1, ActivitiesTabDepth());
            var account = phone.Api.Store.Find(oid);
            var saved = Assert.Single(account.Activities);
            Assert.Equal(("Hike", 90, true), (saved.Name, saved.Duration, saved.HighRisk));
            // The server timer points at the saved activity by id and copies its 90 minutes and
            // its high-risk flag.
            Assert.Equal((saved.Id, 90, true), (account.Timer.ActivityId.Value, account.Timer.Duration, account.Timer.HighRisk));
            await Phone.WaitAsync(() => list.Activities.Any(a => a.Name == "Hike"));

            Assert.Same(list, await OpenActivitiesTabAsync(phone));
            // Tapping the listed item opens it as an existing activity, and 90 minutes reads back
            // as 1 hour 30.
            await Phone.TapAsync(list.ItemTappedCommand, new ItemTappedEventArgs(null, list.Activities.Single(), 0));
            var open = await phone.ViewModelAsync<ActivityViewModel>();
            await Phone.WaitAsync(() => open.Name == "Hike");
            Assert.Equal((saved.Id, 1, 30, true, true), (open.ActivityId.Value, (int)open.SelectedHours.Value, (int)open.SelectedMinutes.Value, open.HighRisk, open.ExistingActivity));

            await Phone.TapAsync(open.StartCommand);
            // A second Start while the timer runs brings up a refusal dialog; the page stays put
            // and the timer id stays 1, so no new timer was made.
            var refused = await Phone.AnswerAsync(true);
            Assert.Equal("The activity \"Hike\" is still running. End it before starting another one.", refused.Message);
            Assert.IsType<ActivityView>(phone.CurrentPage);
            Assert.Equal(1, account.Timer.Id);
        }

        [Fact]
        public async Task Delete_FromListAfterConfirmAndFromTheActivityPage_RemovesItFromListAndServer()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("dee@example.com", "Dee");
            var account = phone.Api.Store.Find(oid);
            // The activities are seeded straight into the store, so the list only sees them after
            // RefreshCommand.
            account.Activities.AddRange([new Activity { Id = 1, Name = "Hike", Duration = 90, HighRisk = true }, new Activity { Id = 2, Name = "Swim", Duration = 30 }]);
            var list = await OpenActivitiesTabAsync(phone);
            await Phone.TapAsync(list.RefreshCommand);
            await Phone.WaitAsync(() => list.Activities.Count == 2 && !list.IsRefreshing);

            await Phone.TapAsync(list.DeleteCommand, list.Activities[0]);
            // Declining the confirmation leaves both items in place.
            await Phone.AnswerAsync(false);
            Assert.Equal(2, list.Activities.Count);
            await Phone.TapAsync(list.DeleteCommand, list.Activities[0]);
            Assert.Equal("Delete this activity?", (await Phone.AnswerAsync(true)).Message);
            await Phone.WaitAsync(() => list.Activities.Count == 1);
            Assert.Equal("Swim", Assert.Single(account.Activities).Name);

            await Phone.TapAsync(list.ItemTappedCommand, new ItemTappedEventArgs(null, list.Activities[0], 0));
            await phone.ViewModelAsync<ActivityViewModel>();
            var page = phone.CurrentPage;
            // The activity page's only toolbar item is delete; the test waits for it to be enabled
            // before activating it as a tap would.
            var delete = await PhonePlatform.InvokeAsync(() => page.ToolbarItems.Single());
            await Phone.WaitAsync(() => delete.IsEnabled);
            await PhonePlatform.InvokeAsync(() => ((IMenuItemController)delete).Activate());
            await Phone.AnswerAsync(true);
            // After the confirmed delete the app returns to the list, which is now empty, as is
            // the server copy.
            await Phone.WaitAsync(() => phone.CurrentPage is ActivitiesView && list.Activities.Count == 0);
            Assert.Empty(account.Activities);
        }
    }
}
