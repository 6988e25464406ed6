/*
 * Drives sign-in, profile creation and editing, logout, email verification and a cancelled
 * sign-in. It checks the page that is shown, `App.UserOid`, the account held in the fake API store
 * and the notification-hub tags. `LoginAsync` puts the identity that the sign-in page will return
 * into static fields of `SignInPage` before tapping login. A new account lands on the profile
 * form, which `FillFormAsync` fills with a Canadian address in QC. A known account goes straight
 * to the user status page.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Enumerations;
using GarleRex.Platform;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.Views;
using Microsoft.Identity.Client;
using Xamarin.Forms;
using Xunit;

namespace GarleRex.Tests
{
    public class SignInTests
    {
        static async Task<LoginViewModel> LoginAsync(Phone phone, string email, string name)
        {
            var login = await phone.ViewModelAsync<LoginViewModel>();
            (SignInPage.Email, SignInPage.Name) = (email, name);
            await Phone.TapAsync(login.LoginCommand);
            return login;
        }

        static async Task<CreateEditUserViewModel> FillFormAsync(Phone phone, string firstName, string city)
        {
            var form = await phone.ViewModelAsync<CreateEditUserViewModel>();
            // The country list loads asynchronously and must be filled before a country can be
            // picked. Picking CA then fills the region list, so the second wait must end before QC
            // can be selected.
            await Phone.WaitAsync(() => form.CountryList.Count > 0);
            await PhonePlatform.InvokeAsync(() => { form.FirstName.Value = firstName; form.City.Value = city; form.SelectedCountry = form.CountryList.First(c => (string)c.Value == "CA"); });
            await Phone.WaitAsync(() => form.RegionList.Count > 0);
            await PhonePlatform.InvokeAsync(() => form.SelectedRegion = form.RegionList.First(r => (string)r.Value == "QC"));
            return form;
        }

        static async Task TapMenuAsync(MenuItemType type)
        {
            var menu = await PhonePlatform.InvokeAsync(() => (MenuViewModel)((MasterDetailView)Application.Current.MainPage).Flyout.BindingContext);
            await Phone.TapMenuItemAsync(menu.MenuItemTappedCommand, menu.MenuItems, type);
        }

        [Fact]
        public async Task SignIn_NewUser_RefusesEmptyFirstNameThenCreatesProfileAndOpensMainTabs()
        {
            await using var phone = await Phone.StartAsync();
            await LoginAsync(phone, "nia@example.com", "Nia New");
            var form = await FillFormAsync(phone, "", "Montreal");
            // For a new user the form starts from the sign-in identity: the second word of "Nia
            // New" becomes the last name and the login address becomes the email. `IsEditing` is
            // false because no profile exists yet.
            Assert.Equal(("New", "nia@example.com", false), (form.LastName.Value, form.Email.Value, form.IsEditing));

            await Phone.TapAsync(form.SaveCommand);
            Assert.Equal("Please review the form.", (await Phone.AnswerAsync(true)).Message);
            Assert.Equal("First name is required.", form.FirstName.FirstError);
            // Exactly one account exists after sign-in, and the refused save has not given it a
            // profile.
            Assert.Null(phone.Api.Store.Accounts.Values.Single().Profile);

            // Once the first name is supplied the email check is reached, so the next refusal
            // reports the malformed address instead.
            await PhonePlatform.InvokeAsync(() => (form.FirstName.Value, form.Email.Value) = ("Nia", "nia(at)mailbox"));
            await Phone.TapAsync(form.SaveCommand);
            Assert.Equal("Email is not a valid email address.", (await Phone.AnswerAsync(true)).Message);
            await PhonePlatform.InvokeAsync(() => form.Email.Value = "nia@example.com");
            await Phone.TapAsync(form.SaveCommand);
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            var profile = phone.Api.Store.Find(App.UserOid).Profile;
            Assert.Equal(("Nia", "New", "Montreal", "CA", "QC"), (profile.FirstName, profile.LastName, profile.City, profile.CountryCode, profile.RegionCode));
            // After the profile is created, the device is registered for notifications with a
            // single tag naming the new user id.
            Assert.Equal([$"userId:{App.UserOid}"], PhonePlatform.NotificationHub.Current.Tags);
        }

        [Fact]
        public async Task SignIn_ReturningUser_OpensMainTabsDirectly()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("rea@example.com", "Rea");
            // After a logout, signing in again with the same address but another display name
            // reuses the existing account. No profile form is shown, and the same tag is
            // registered again.
            await Phone.OnMainAsync(() => AppContainer.Resolve<IAuthenticationService>().LogoutAsync());

            await LoginAsync(phone, "rea@example.com", "Rea Tester");
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            Assert.Equal(oid, App.UserOid);
            Assert.Equal([$"userId:{oid}"], PhonePlatform.NotificationHub.Current.Tags);
        }

        [Fact]
        public async Task EditProfile_FromMenu_SavesCityAndKeepsRegion()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("eve@example.com", "Eve");
            await TapMenuAsync(MenuItemType.Profile);
            var form = await phone.ViewModelAsync<CreateEditUserViewModel>();
            // The form is complete only once the region has been restored, which happens after the
            // country list loads.
            await Phone.WaitAsync(() => form.SelectedRegion != null);
            // The profile made by `SignInAsync` is expected to hold Montreal and QC. `IsEditing`
            // is true because that profile already exists.
            Assert.Equal(("Eve", "Montreal", "QC", true), (form.FirstName.Value, form.City.Value, form.RegionCode, form.IsEditing));

            await PhonePlatform.InvokeAsync(() => form.City.Value = "Quebec");
            await Phone.TapAsync(form.SaveCommand);
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            var profile = phone.Api.Store.Find(oid).Profile;
            // Changing the city alone keeps the country and region that were already stored.
            Assert.Equal(("Eve", "Quebec", "CA", "QC"), (profile.FirstName, profile.City, profile.CountryCode, profile.RegionCode));
        }

        [Fact]
        public async Task Logout_FromMenu_RemovesAccountUnregistersAndShowsLogin()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignInAsync("lou@example.com", "Lou");
            var unregistered = false;
            // The flag ends up true only if the last change to the hub registration set it to
            // null, as logout is expected to do.
            PhonePlatform.NotificationHub.Changed += (s, registration) => unregistered = registration == null;

            await TapMenuAsync(MenuItemType.Logout);
            await Phone.WaitAsync(() => phone.CurrentPage is LoginView);
            Assert.Equal(Guid.Empty, App.UserOid);
            Assert.True(unregistered);
            // After logout no session is left to restore silently.
            Assert.Null(await AppContainer.Resolve<IAuthenticationService>().SilentLoginAsync());
            Assert.True((await phone.ViewModelAsync<LoginViewModel>()).ShowLogin);
        }

        [Fact]
        public async Task SignIn_UnverifiedEmail_ShowsVerifyPageUntilTheLinkIsOpened()
        {
            await using var phone = await Phone.StartAsync();
            await LoginAsync(phone, "val@example.com", "Val Verify");
            var form = await FillFormAsync(phone, "Val", "Laval");
            // Saving with an address other than the one used to sign in sends the flow to the
            // email-verification page.
            await PhonePlatform.InvokeAsync(() => form.Email.Value = "val@work.example.com");
            await Phone.TapAsync(form.SaveCommand);

            var verify = await phone.ViewModelAsync<VerifyEmailViewModel>();
            await Phone.TapAsync(verify.RetryCommand);
            // Retrying before the link is used is refused with a message that names the unverified
            // address.
            Assert.StartsWith("The email address val@work.example.com has not been verified.", (await Phone.AnswerAsync(true)).Message);
            await Phone.TapAsync(verify.ResendEmailCommand);
            await Phone.WaitAsync(() => Acr.UserDialogs.DialogHost.LastToast == "Verification email sent");

            var account = phone.Api.Store.Accounts.Values.Single();
            using (var http = new HttpClient())
                (await http.PostAsync($"{phone.Api.BaseUrl}/api/verification/email?code={account.EmailCode}", null)).EnsureSuccessStatusCode();
            await Phone.TapAsync(verify.RetryCommand);
            await Phone.WaitAsync(() => phone.CurrentPage is UserStatusView);
            Assert.Equal(account.Oid, App.UserOid);
        }

        [Fact]
        public async Task SignIn_Cancelled_StaysOnLogin()
        {
            await using var phone = await Phone.StartAsync();
            // With null identity fields the sign-in is cancelled, so the login page and its login
            // option stay in place and no user id is set.
            var login = await LoginAsync(phone, null, null);
            Assert.IsType<LoginView>(phone.CurrentPage);
            Assert.True(login.ShowLogin);
            Assert.Equal(Guid.Empty, App.UserOid);
        }
    }
}
