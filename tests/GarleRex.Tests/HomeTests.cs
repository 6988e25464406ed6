/*
 * Checks the home page's wellness check, activity timer and help request flows on a simulated
 * phone, driving the page's commands and confirming the results in the store. Settings and circle
 * links are put in place first, through the API client or the store, and the home view model is
 * refreshed so the page reads them. The help request test also connects a simulated Bluetooth
 * button, whose clicks start the request just as the on-screen command does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Controls;
using GarleRex.Platform;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.Views;
using Tsunami.Essentials.Xamarin;
using Tsunami.Essentials.Xamarin.Enums;
using Valbevex.Api;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Xamarin.Forms;
using Xunit;

namespace GarleRex.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Depth-first search of the page's logical tree for the WellnessCheck control, or null
        /// when the page has none.
        /// </summary>
        static WellnessCheck FindWellnessCheck(Element element) => element as WellnessCheck
            ?? ((IElementController)element).LogicalChildren.Select(FindWellnessCheck).FirstOrDefault(w => w != null);

        /// <summary>
        /// A check due in 30 minutes falls inside its report window, so the control offers
        /// reporting. Reporting OK records the check-in and ends the offer.
        /// </summary>
        [Fact]
        public async Task ReportOk_ReportsTheCheckInAndTheControlStopsOfferingIt()
        {
            await using var phone = await Phone.StartAsync("wes@example.com");
            var oid = await phone.SignInAsync("wes@example.com", "Wes");
            var home = await phone.ViewModelAsync<UserStatusViewModel>();
            var due = DateTime.UtcNow.AddMinutes(30);
            await Phone.OnMainAsync(async () =>
            {
                // Main and alternate times are both set to the due time, on every day and in UTC,
                // so today's check falls then whichever set applies. Seconds are dropped.
                await AppContainer.Resolve<IValbevexApiClientService>().GetClient().UpdateUserWellnessCheckSettingsAsync(oid, "en-US",
                    new UserWellnessCheckSettingsDto { SelectedDays = (int)Days.SevenDays, CheckTime1 = new TimeSpan(due.Hour, due.Minute, 0), AlternateCheckTime1 = new TimeSpan(due.Hour, due.Minute, 0), TimeZoneId = "UTC" });
                // Refreshing the user details on the main thread makes the page read the new
                // settings.
                await home.GetUserDetailsAsync();
            });
            var page = phone.CurrentPage;
            var control = await PhonePlatform.InvokeAsync(() => FindWellnessCheck(page));
            await Phone.WaitAsync(() => control.CanReport);
            Assert.True(control.HasWellnessCheck && control.IsConfigured && !control.IsOverdueToReport);

            await Phone.TapAsync(control.ReportOkCommand);
            await Phone.WaitAsync(() => !control.CanReport);
            var check = phone.Api.Store.Find(oid).WellnessCheck;
            Assert.True(check.HasUserReported());
            // The control must show the report time the store holds, and the newest log must be
            // the OK report.
            Assert.Equal(check.CurrentReportTime, control.CurrentReportTime);
            Assert.Equal(UserLogCategory.WellnessCheckReportOK, phone.Api.Store.Find(oid).Logs.Last().Category);
        }

        /// <summary>
        /// A started timer shows on home. An extension of 1441 minutes, one past a full day, is
        /// refused; 15 minutes moves the end time on; ending clears the timer and logs
        /// ActivityEnded.
        /// </summary>
        [Fact]
        public async Task ActivityTimer_StartedShowsOnHomeThenExtendsAndEnds()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("tim@example.com", "Tim");
            var home = await phone.ViewModelAsync<UserStatusViewModel>();
            await Phone.OnMainAsync(() => AppContainer.Resolve<INavigationService>().NavigateToAsync<ActivityViewModel>());
            var start = await phone.ViewModelAsync<ActivityViewModel>();
            await PhonePlatform.InvokeAsync(() => start.Name = "Walk");
            await Phone.TapAsync(start.StartCommand);
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView && home.HasActivityTimer);
            var timer = phone.Api.Store.Find(oid).Timer;
            Assert.Equal(("Walk", timer.EndTime), (home.ActivityTimer.Name, home.ActivityTimer.EndTime));

            await PhonePlatform.InvokeAsync(() => home.ExtendMinutesValidatable.Value = "1441");
            // The tap is kept as a task and awaited only after its dialog is answered, so the test
            // never waits on a command that is still showing the dialog.
            var refused = Phone.TapAsync(home.ExtendActivityTimerCommand);
            Assert.Equal($"{AppResources.ReviewForm}.", (await Phone.AnswerAsync(true)).Message);
            await refused;
            // The end time is read after the refused attempt, so the +15 check also proves the
            // refusal left it unchanged.
            var end = timer.EndTime;
            await PhonePlatform.InvokeAsync(() => home.ExtendMinutesValidatable.Value = "15");
            await Phone.TapAsync(home.ExtendActivityTimerCommand);
            await Phone.WaitAsync(() => home.ActivityTimer.EndTime == end.AddMinutes(15));
            Assert.Equal(end.AddMinutes(15), timer.EndTime);

            await Phone.TapAsync(home.EndActivityTimerCommand);
            await Phone.WaitAsync(() => !home.HasActivityTimer);
            Assert.Null(phone.Api.Store.Find(oid).Timer);
            Assert.Equal(UserLogCategory.ActivityEnded, phone.Api.Store.Find(oid).Logs.Last().Category);
        }

        /// <summary>
        /// One circle member is set up to receive help notices. A press during the countdown is
        /// cancelled before anything is sent, a second press sends the request to that member, and
        /// ending it clears the request and plays the end alert on the button.
        /// </summary>
        [Fact]
        public async Task HelpRequest_CancelledBeforeZeroThenSentFromTheButtonAndEnded()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("ann@example.com", "Ann");
            // The helper's account, profile and accepted link with NotifyOnHelpRequest go straight
            // into the store, making him the member to notify.
            var bob = phone.Api.Store.SignIn(new Identity(Guid.NewGuid(), ["bob@example.com"], "Bob Helper"));
            bob.Profile = new UserDto { FirstName = "Bob", LastName = "Helper" };
            phone.Api.Store.Circle.Add(new CircleLink { Id = Guid.NewGuid(), OwnerOid = oid, MemberOid = bob.Oid, Permissions = (int)CirclePermissions.NotifyOnHelpRequest, Status = CircleStatus.Accepted });
            var home = await phone.ViewModelAsync<UserStatusViewModel>();
            var bluetooth = await PhonePlatform.InvokeAsync(() => AppContainer.Resolve<IBluetoothService>());
            var button = BluetoothDevices.SwitchOnButton("Panic");
            // The button's events come on the plugin's own thread; the bound list changes on the main thread.
            var changedOnMain = new List<bool>();
            bluetooth.AddedDevices.CollectionChanged += (s, e) => changedOnMain.Add(PhonePlatform.IsMainThread);
            await bluetooth.StartScanningAsync();
            await bluetooth.ConnectBLDeviceAsync(BluetoothDevices.DiscoveredDevices.First(d => d.BluetoothDevice == button));
            await bluetooth.StopScanningAsync();
            await PhonePlatform.WaitIdleAsync();
            // Connecting added the button to the list exactly once, and that change ran on the
            // main thread.
            Assert.Equal([true], changedOnMain);

            // Phone.WaitAsync waits for the countdown, so this part polls by hand. A press during
            // the countdown starts no second one, so Cancel leaves no help request.
            await PhonePlatform.InvokeAsync(() => home.RequestHelpCommand.Execute(null));
            RequestHelpViewModel counting = null;
            // Polls until the shown page's view model is a RequestHelpViewModel with a countdown
            // running.
            while ((counting = phone.CurrentPage.BindingContext as RequestHelpViewModel)?.Countdown == null)
                await Task.Delay(20);
            Assert.True(button.Click());
            await PhonePlatform.InvokeAsync(() => counting.CancelCommand.Execute(null));
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            await PhonePlatform.WaitIdleAsync();
            // Cancelled during the countdown, so no help request reached the store.
            Assert.Null(phone.Api.Store.Find(oid).Help);

            // A press from home starts a fresh request. The wait below allows a longer limit, 30,
            // for the countdown to run out and the request to be sent.
            Assert.True(button.Click());
            var help = await phone.ViewModelAsync<RequestHelpViewModel>();
            await Phone.WaitAsync(() => help.Names == "Bob Helper" && !help.IsBusy, 30);
            // Once sent, the countdown text is empty, the message says the request was sent, and
            // the store lists the helper's full name as notified.
            Assert.Equal((AppResources.HelpRequestSent, ""), (help.Message, help.Countdown));
            Assert.Equal(["Bob Helper"], phone.Api.Store.Find(oid).Help.NotifiedMembers);

            await Phone.TapAsync(help.CancelCommand);
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            Assert.Null(phone.Api.Store.Find(oid).Help);
            // Ending the request clears it from the store and sends SoundEnd to the button.
            Assert.Contains(AlertBehaviour.SoundEnd, button.Alerts);
            // Disconnects the simulated button through the service once the flow is over.
            await bluetooth.DisconnectBLDeviceAsync(BluetoothDevices.KnownDevices.First(d => d.BluetoothDevice == button));
        }

    }
}
