/*
 * Drives the settings screens end to end on a started phone and checks what each save writes to
 * the fake API store (`phone.Api.Store`) or to the local settings service. Every test follows the
 * same path: sign in, open the settings menu, tap an entry, wait for the view model to finish
 * loading, change values, then save. After a save the test checks either the store or a dialog
 * that refused it. `SettingsMenuAsync`, `OpenAsync`, `SaveAndBackAsync` and `RefusedAsync` form
 * that path. Because a successful save returns to the settings menu, a later `OpenAsync` call in
 * the same test reuses that page instead of going through the side menu again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Enumerations;
using GarleRex.Platform;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.ViewModels.Base;
using GarleRex.Views;
using Valbevex.Domain;
using Xamarin.Forms;
using Xunit;

namespace GarleRex.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// A phone started with this address and signed in with it sees the wellness-check and IVR
        /// entries. The last test shows that another account sees only General and Activity.
        /// </summary>
        const string Pro = "pro@example.com";

        /// <summary>The settings menu: the page on top, or opened from the side menu.</summary>
        static async Task<SettingsMenuViewModel> SettingsMenuAsync(Phone phone)
        {
            // The side menu is used only when the settings menu is not already on top. After
            // `SaveAndBackAsync` it is on top, so reopening a screen goes straight to the settings
            // list.
            if (phone.CurrentPage is not SettingsMenuView)
            {
                var menu = await PhonePlatform.InvokeAsync(() => (MenuViewModel)((MasterDetailView)Application.Current.MainPage).Flyout.BindingContext);
                await Phone.TapMenuItemAsync(menu.MenuItemTappedCommand, menu.MenuItems, MenuItemType.Settings);
            }
            var settings = await phone.ViewModelAsync<SettingsMenuViewModel>();
            // Menu items arrive asynchronously, so the wait ends once more than one is listed. A
            // non-pro account lists exactly two, which still passes this condition.
            await Phone.WaitAsync(() => settings.SettingsMenuItems.Count > 1);
            return settings;
        }

        /// <summary>
        /// Opens one settings screen by its menu type and returns its view model. The view model is
        /// returned as soon as the page is shown, so callers still wait for their own loaded
        /// condition and for `IsBusy` to clear.
        /// </summary>
        static async Task<T> OpenAsync<T>(Phone phone, MenuItemType type) where T : ViewModelBase
        {
            var settings = await SettingsMenuAsync(phone);
            await Phone.TapMenuItemAsync(settings.MenuItemTappedCommand, settings.SettingsMenuItems, type);
            return await phone.ViewModelAsync<T>();
        }

        static async Task SaveAndBackAsync(Phone phone, System.Windows.Input.ICommand save)
        {
            await Phone.TapAsync(save);
            // The wait ends only once the save has navigated back to the settings menu, so this
            // helper suits saves that are expected to succeed.
            await Phone.WaitAsync(() => phone.CurrentPage is SettingsMenuView);
        }

        /// <summary>
        /// Taps save on a screen where the save should fail. It answers the dialog that the tap
        /// raises with true and returns that dialog's message, so tests can compare the exact
        /// refusal text.
        /// </summary>
        static async Task<string> RefusedAsync(System.Windows.Input.ICommand save)
        {
            await Phone.TapAsync(save);
            return (await Phone.AnswerAsync(true)).Message;
        }

        [Fact]
        public async Task General_EmailSwitchAndGpsPrecision_AreKeptAfterReopening()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("gil@example.com", "Gil");
            var general = await OpenAsync<SettingsGeneralViewModel>(phone, MenuItemType.SettingsGeneral);
            // `EmailCircleEvents` starting as true together with `IsBusy` clearing is taken as the
            // sign that the stored settings have loaded.
            await Phone.WaitAsync(() => general.EmailCircleEvents && !general.IsBusy);

            // `GpsPrecisionList[4]` is chosen so its Id can be checked later against the settings
            // service and the reopened screen, both expected to report 4.
            await PhonePlatform.InvokeAsync(() => { general.EmailCircleEvents = false; general.GpsPrecision = general.GpsPrecisionList[4]; });
            await SaveAndBackAsync(phone, general.SaveCommand);
            // Turning off circle-event email leaves exactly these three flags in the stored
            // account settings.
            Assert.Equal(UserSettings.SendGPS | UserSettings.EmailForActivities | UserSettings.EmailForHelpRequests, (UserSettings)phone.Api.Store.Find(oid).Settings);
            Assert.Equal(4, AppContainer.Resolve<ISettingsService>().GetGpsPrecision());

            var reopened = await OpenAsync<SettingsGeneralViewModel>(phone, MenuItemType.SettingsGeneral);
            // Reopening must build a new view model, so the values checked next come from a fresh
            // load rather than from retained state.
            Assert.NotSame(general, reopened);
            // `EmailActivities` is still on in the stored settings, so it becoming true signals
            // that the new view model has finished loading.
            await Phone.WaitAsync(() => reopened.EmailActivities && !reopened.IsBusy);
            Assert.Equal((false, 4), (reopened.EmailCircleEvents, reopened.GpsPrecision.Id));
        }

        [Fact]
        public async Task Activity_GracePeriodOfZeroIsRefused_ThirtyIsSaved()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("ada@example.com", "Ada");
            var activity = await OpenAsync<SettingsActivityViewModel>(phone, MenuItemType.SettingsActivity);
            // The grace period loads as 15 for a new account. The same value is checked in the
            // store after the refused save.
            await Phone.WaitAsync(() => activity.ActivityGracePeriodValidatable.Value == "15" && !activity.IsBusy);

            await PhonePlatform.InvokeAsync(() => activity.ActivityGracePeriodValidatable.Value = "0");
            // Zero lies outside the allowed range of 1 to 1440. The form refuses it with a general
            // message and puts the range message on the field.
            Assert.Equal("Please review the form.", await RefusedAsync(activity.SaveCommand));
            Assert.Equal("Enter a value from 1 to 1440.", activity.ActivityGracePeriodValidatable.FirstError);
            // The refused save leaves the stored grace period unchanged at 15.
            Assert.Equal(15, phone.Api.Store.Find(oid).ActivitySettings.ActivityGracePeriod);

            await PhonePlatform.InvokeAsync(() => activity.ActivityGracePeriodValidatable.Value = "30");
            await SaveAndBackAsync(phone, activity.SaveCommand);
            var saved = phone.Api.Store.Find(oid).ActivitySettings;
            // Only the ordinary grace period changes to 30. The high-risk grace period stays at 5
            // because this form does not touch it.
            Assert.Equal((30, 5), (saved.ActivityGracePeriod, saved.HighRiskActivityGracePeriod));
        }

        [Fact]
        public async Task WellnessCheck_TimesThreeHoursApartAreRefused_NineHoursApartAreSaved()
        {
            await using var phone = await Phone.StartAsync(Pro);
            var oid = await phone.SignInAsync(Pro, "Pat");
            var check = phone.Api.Store.Find(oid).WellnessCheck;
            // The store is edited before the screen opens, so the view model loads with Monday as
            // the only selected day and no check time.
            check.SelectedDays = (int)Days.Monday;
            var vm = await OpenAsync<SettingsWellnessCheckViewModel>(phone, MenuItemType.SettingsWellnessCheck);
            await Phone.WaitAsync(() => vm.Monday && !vm.IsBusy);
            Assert.False(vm.HasCheckTime1);

            var page = (SettingsWellnessCheckView)phone.CurrentPage;
            // Tapping `SetCheckTime1Command` with the picker as its parameter links the picker to
            // check time 1. Setting the picker's `Time` then fills `CheckTime1` and turns on
            // `HasCheckTime1`.
            await Phone.TapAsync(vm.SetCheckTime1Command, page.FindByName<TimePicker>("CheckTime1Picker"));
            await PhonePlatform.InvokeAsync(() =>
            {
                page.FindByName<TimePicker>("CheckTime1Picker").Time = TimeSpan.FromHours(9);
                (vm.Wednesday, vm.Friday, vm.CheckTime2) = (true, true, TimeSpan.FromHours(12));
                vm.SelectedTimeZone = vm.TimeZoneList.First(z => (string)z.Value == "Pacific Standard Time");
            });
            Assert.Equal((true, TimeSpan.FromHours(9)), (vm.HasCheckTime1, vm.CheckTime1.Value));
            // Times of 9:00 and 12:00 are three hours apart, below the five-hour minimum, so the
            // save is refused. The stored `CheckTime1` is still null afterwards.
            Assert.Equal("Check-in times must be at least 5 hours apart.", await RefusedAsync(vm.SaveCommand));
            Assert.Null(check.CheckTime1);

            // Moving the second time to 18:00 makes the gap nine hours, so the next save is
            // accepted.
            await PhonePlatform.InvokeAsync(() => vm.CheckTime2 = TimeSpan.FromHours(18));
            await SaveAndBackAsync(phone, vm.SaveCommand);
            // The stored day mask is expected to be 21 once Wednesday and Friday are added to
            // Monday. The two times and the chosen time zone are stored as well.
            Assert.Equal((21, TimeSpan.FromHours(9), TimeSpan.FromHours(18), "Pacific Standard Time"), (check.SelectedDays, check.CheckTime1, check.CheckTime2, check.TimeZoneId));
            Assert.NotNull(check.CurrentReportTime);
        }

        [Fact]
        public async Task WellnessCheckPause_For24Hours_IsSavedThenCleared()
        {
            await using var phone = await Phone.StartAsync(Pro);
            var oid = await phone.SignInAsync(Pro, "Pat");
            var pause = await OpenAsync<SettingsWellnessCheckPauseViewModel>(phone, MenuItemType.SettingsWellnessCheckPause);
            // Even with no pause set, `PauseStartTime` is filled in when the screen loads, while
            // `HasPauseValues` stays false.
            await Phone.WaitAsync(() => pause.PauseStartTime != null && !pause.IsBusy);
            Assert.False(pause.HasPauseValues);

            await PhonePlatform.InvokeAsync(() => pause.PauseDurationInHoursValidatable.Value = "24");
            await SaveAndBackAsync(phone, pause.SaveCommand);
            var check = phone.Api.Store.Find(oid).WellnessCheck;
            Assert.Equal(24, check.PauseDurationInHours);
            Assert.NotNull(check.PauseStartTime);

            // Reopening loads the saved 24-hour pause. `ClearPauseCommand` then also returns to
            // the settings menu and sets both stored pause values to null.
            pause = await OpenAsync<SettingsWellnessCheckPauseViewModel>(phone, MenuItemType.SettingsWellnessCheckPause);
            await Phone.WaitAsync(() => pause.HasPauseValues && !pause.IsBusy);
            Assert.Equal("24", pause.PauseDurationInHoursValidatable.Value);
            await SaveAndBackAsync(phone, pause.ClearPauseCommand);
            Assert.Equal((null, null), (check.PauseStartTime, check.PauseDurationInHours));
        }

        [Fact]
        public async Task Ivr_NewNumberIsVerified_WrongCodeDeniedThenRightCodeApproved()
        {
            await using var phone = await Phone.StartAsync(Pro);
            var oid = await phone.SignInAsync(Pro, "Pat");
            var account = phone.Api.Store.Find(oid);
            var ivr = await OpenAsync<SettingsIvrViewModel>(phone, MenuItemType.SettingsIvrSettings);
            // A selected country together with `IsBusy` clearing marks the IVR screen as loaded.
            await Phone.WaitAsync(() => ivr.SelectedCountry != null && !ivr.IsBusy);

            await PhonePlatform.InvokeAsync(() => { ivr.PhoneNumberValidatable.Value = "5145550123"; ivr.SelectedCountry = ivr.CountryList.First(c => (string)c.Value == "US"); });
            // Saving a new number does not finish here: it opens the channel-choice page. The
            // store already holds the country but the number is not yet verified.
            await Phone.TapAsync(ivr.SaveCommand);
            var channel = await phone.ViewModelAsync<PhoneNumberVerificationViewModel>();
            await Phone.WaitAsync(() => channel.PhoneNumber == "5145550123");
            Assert.Equal(("US", false), (account.Ivr.CountryCode, account.Ivr.IsVerified));

            await PhonePlatform.InvokeAsync(() => channel.SelectedChannel = channel.ChannelList[1]);
            await Phone.TapAsync(channel.SendCommand);
            var code = await phone.ViewModelAsync<PhoneNumberVerificationCodeViewModel>();
            // Sending through the chosen channel puts a code on the account. That code is read
            // back from the store so the test can type a known wrong value and then the right one.
            var sent = account.PhoneCode;
            Assert.NotNull(sent);

            // The wrong code is chosen so it can never equal the sent one: it is "000001" when the
            // sent code is "000000" and "000000" otherwise.
            await PhonePlatform.InvokeAsync(() => code.VerificationCodeValidatable.Value = sent == "000000" ? "000001" : "000000");
            Assert.Equal("The verification code is not correct", await RefusedAsync(code.VerifyCommand));
            Assert.False(account.Ivr.IsVerified);

            await Phone.TapAsync(code.ResendCommand);
            // Resend must replace the stored code before the new value is read. The test also
            // waits for the platform to go idle, so the typed code is set only after the resend's
            // work has settled.
            await Phone.WaitAsync(() => account.PhoneCode != sent && !code.IsBusy);
            await PhonePlatform.WaitIdleAsync();
            await PhonePlatform.InvokeAsync(() => code.VerificationCodeValidatable.Value = account.PhoneCode);
            // A correct code verifies the number and leads back to the settings menu, so the
            // shared save helper can be used here.
            await SaveAndBackAsync(phone, code.VerifyCommand);
            Assert.True(account.Ivr.IsVerified);

            // A fresh IVR screen must show the verified state and the saved number, which proves
            // both were read back from the store.
            ivr = await OpenAsync<SettingsIvrViewModel>(phone, MenuItemType.SettingsIvrSettings);
            await Phone.WaitAsync(() => ivr.IsVerified && ivr.PhoneNumber == "5145550123");
        }

        [Fact]
        public async Task WellnessCheckPause_RefusesMoreThanAYear_SavesAYear()
        {
            await using var phone = await Phone.StartAsync(Pro);
            var oid = await phone.SignInAsync(Pro, "Pat");
            var account = phone.Api.Store.Find(oid);

            var pause = await OpenAsync<SettingsWellnessCheckPauseViewModel>(phone, MenuItemType.SettingsWellnessCheckPause);
            await Phone.WaitAsync(() => pause.PauseStartTime != null && !pause.IsBusy);
            // 8761 is one hour above the 8760-hour limit, which is 365 days. It is refused and the
            // range message is placed on the field.
            await PhonePlatform.InvokeAsync(() => pause.PauseDurationInHoursValidatable.Value = "8761");
            Assert.Equal("Please review the form.", await RefusedAsync(pause.SaveCommand));
            Assert.Equal("Enter a value from 0 to 8760.", pause.PauseDurationInHoursValidatable.FirstError);
            await PhonePlatform.InvokeAsync(() => pause.PauseDurationInHoursValidatable.Value = "8760");
            await SaveAndBackAsync(phone, pause.SaveCommand);
            Assert.Equal(8760, account.WellnessCheck.PauseDurationInHours);
        }

        [Fact]
        public async Task Menu_WithoutProAccount_ShowsOnlyGeneralAndActivity()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignInAsync("bo@example.com", "Bo");
            var settings = await SettingsMenuAsync(phone);
            // An account that is not pro gets exactly these two entries, in this order.
            Assert.Equal(new[] { MenuItemType.SettingsGeneral, MenuItemType.SettingsActivity }, settings.SettingsMenuItems.Select(m => m.MenuItemType));
        }
    }
}
