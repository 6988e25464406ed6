/*
 * Drives the circle screens end to end on one simulated phone, switching between two accounts by
 * signing out and back in. Helpers resolve app services on the main thread, open the circle tab
 * and a member's page, and seed accepted links straight into the API store. The store keeps the
 * same link objects the app updates, so a test can assert on a link it created, or change its
 * permissions, and see the effect after a refresh.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Enumerations;
using GarleRex.Platform;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.Views;
using Valbevex.Api;
using Valbevex.Domain;
using Valbevex.Domain.Parameters;
using Xamarin.Forms;
using Xunit;

namespace GarleRex.Tests
{
    public class CircleTests
    {
        #region Helpers
        /// <summary>Signs out whoever is signed in, then signs the account in.</summary>
        static async Task<Account> AsAsync(Phone phone, string firstName)
        {
            // Waiting for LoginView makes sure the logout has finished before the next sign-in
            // starts.
            await Phone.OnMainAsync(() => AppContainer.Resolve<IAuthenticationService>().LogoutAsync());
            await Phone.WaitAsync(() => phone.CurrentPage is LoginView);
            // The oid that SignInAsync returns is looked up, so callers get the store's own
            // Account and can read or change it directly.
            return phone.Api.Store.Find(await phone.SignInAsync($"{firstName.ToLowerInvariant()}@example.com", firstName));
        }

        static async Task<MyCircleViewModel> MyCircleAsync(Phone phone)
        {
            await Phone.OnMainAsync(() => AppContainer.Resolve<INavigationService>().NavigateToTabAsync(TabItemType.MyCircle, true));
            return await phone.ViewModelAsync<MyCircleViewModel>();
        }

        /// <summary>Taps the person's row on the circle tab.</summary>
        static async Task<CircleItemViewModel> OpenAsync(Phone phone, string fullName)
        {
            var circle = await MyCircleAsync(phone);
            // The refresh runs first so that links added straight to the store after the list
            // loaded are fetched.
            await Phone.TapAsync(circle.RefreshCommand);
            // Waiting for the row before tapping keeps First from throwing while the refresh is
            // still running.
            await Phone.WaitAsync(() => circle.CircleItems.Any(i => i.FullName == fullName));
            await Phone.TapAsync(circle.ItemTappedCommand, new ItemTappedEventArgs(null, circle.CircleItems.First(i => i.FullName == fullName)));
            var item = await phone.ViewModelAsync<CircleItemViewModel>();
            // Checking the title catches a wrong row or a stale page here rather than in a later
            // assertion.
            Assert.Equal(fullName, item.Title);
            return item;
        }

        /// <summary>Owner's circle holds member, accepted, sharing the given permissions.</summary>
        static CircleLink Link(Phone phone, Account owner, Account member, CirclePermissions permissions = 0)
        {
            // The link is created already Accepted, so it skips the invite flow. Permissions
            // default to 0, so the member shares nothing unless flags are passed.
            var link = new CircleLink { Id = Guid.NewGuid(), OwnerOid = owner.Oid, MemberOid = member.Oid, Email = member.Profile.Email, Permissions = (int)permissions, Status = CircleStatus.Accepted };
            phone.Api.Store.Circle.Add(link);
            return link;
        }

        /// <summary>
        /// The member signs in first only so that his account exists in the store. The owner signs
        /// in second and stays signed in. The tuple is (phone, owner, member), not sign-in order.
        /// </summary>
        static async Task<(Phone, Account, Account)> StartAsync()
        {
            var phone = await Phone.StartAsync();
            var ben = await AsAsync(phone, "Ben");
            return (phone, await AsAsync(phone, "Amy"), ben);
        }
        #endregion

        /// <summary>
        /// A send with no email is refused and stores nothing. A valid send stores one pending
        /// invite carrying only ShareHistory. The invited account then accepts it from its own
        /// session.
        /// </summary>
        [Fact]
        public async Task InviteThenAccept_EmptyEmailRefused_MemberSeesInviteAndAccepts()
        {
            await using var phone = await Phone.StartAsync();
            await AsAsync(phone, "Amy");
            var circle = await MyCircleAsync(phone);
            await Phone.TapAsync(circle.AddMemberCommand);
            var invite = await phone.ViewModelAsync<CircleInviteViewModel>();
            await PhonePlatform.InvokeAsync(() => { invite.FirstName.Value = "Ben"; invite.LastName.Value = "Tester"; invite.ShareMyHistory = true; });

            await Phone.TapAsync(invite.SendCommand);
            Assert.StartsWith(AppResources.ReviewForm, (await Phone.AnswerAsync(true)).Message);
            Assert.False(invite.Email.IsValid);
            Assert.Empty(phone.Api.Store.Circle);

            await PhonePlatform.InvokeAsync(() => invite.Email.Value = "ben@example.com");
            await Phone.TapAsync(invite.SendCommand);
            // Both conditions are needed: the page must be back on the list and the invite row
            // must be shown, so the store check below runs after the send completed.
            await Phone.WaitAsync(() => phone.CurrentPage is MyCircleView && circle.CircleItems.Any(i => i.HasCircleInvite));
            var link = Assert.Single(phone.Api.Store.Circle);
            // ShareMyHistory set to true becomes exactly the ShareHistory bit, and the link stays
            // Pending and marked as an invite.
            Assert.Equal(((int)CirclePermissions.ShareHistory, CircleStatus.Pending, true), (link.Permissions, link.Status, link.IsInvite));

            // In the invited account's session, the invite shows on its circle tab under the
            // inviter's full name.
            await AsAsync(phone, "Ben");
            var item = await OpenAsync(phone, "Amy Tester");
            Assert.True(item.ShowAcceptDeclineButtons);
            await Phone.TapAsync(item.AcceptCommand);
            await Phone.WaitAsync(() => !item.ShowAcceptDeclineButtons);
            // link is the store's object, so the app's accept shows on it without reading it
            // again.
            Assert.Equal(CircleStatus.Accepted, link.Status);
            Assert.True(item.ShowReciprocalInvite);

            await AsAsync(phone, "Amy");
            item = await OpenAsync(phone, "Ben Tester");
            Assert.Equal(AppResources.Status_Accepted, item.StatusMessage);
            // Back as the owner, an accepted member's page offers settings and history but no
            // resend.
            Assert.True(item.ShowSettings && item.ShowHistory && !item.ShowResend);
        }

        /// <summary>
        /// The link starts with ShareHistory only, so the settings page opens with ShareMyHistory
        /// on and NotifyOnHelpRequest off.
        /// </summary>
        [Fact]
        public async Task MemberSettings_SaveSendsTheSwitchedPermissions()
        {
            var (phone, amy, ben) = await StartAsync();
            await using var _ = phone;
            var link = Link(phone, amy, ben, CirclePermissions.ShareHistory);
            var item = await OpenAsync(phone, "Ben Tester");
            await Phone.TapAsync(item.ShowSettingsCommand);
            var settings = await phone.ViewModelAsync<CircleMemberSettingsViewModel>();
            Assert.True(settings.ShareMyHistory && !settings.NotifyOnHelpRequest);

            await PhonePlatform.InvokeAsync(() => { settings.ShareMyHistory = false; settings.NotifyOnHelpRequest = true; settings.ShareGPS = true; });
            await Phone.TapAsync(settings.SaveCommand);
            // Comparing the page DTO's permissions with the stored link waits until the save
            // reached the store and the page reloaded. The expected mask is the two switched-on
            // flags with ShareHistory cleared.
            await Phone.WaitAsync(() => phone.CurrentPage is CircleItemView && item.CircleItemDto.CircleMember.Permissions == link.Permissions);
            Assert.Equal((int)(CirclePermissions.NotifyOnHelpRequest | CirclePermissions.ShareGPS), link.Permissions);
        }

        /// <summary>
        /// The owner's link to the member carries no permissions, and no help request shows yet. It
        /// shows only once the member links back with NotifyOnHelpRequest.
        /// </summary>
        [Fact]
        public async Task AcknowledgeHelp_FromTheMembersPage_OnlyWhenTheyShareIt()
        {
            var (phone, amy, ben) = await StartAsync();
            await using var _ = phone;
            Link(phone, amy, ben);
            // The help record is attached straight to the member's account, so he has an open
            // request without using the app.
            ben.Help = new HelpRecord { Id = Guid.NewGuid(), UserOid = ben.Oid, StartTime = DateTime.UtcNow };
            var item = await OpenAsync(phone, "Ben Tester");
            Assert.False(item.CircleItemDto.HasRequestedHelp);

            // Ben's circle holds Amy and tells her of his help requests.
            Link(phone, ben, amy, CirclePermissions.NotifyOnHelpRequest);
            await Phone.TapAsync(item.RefreshCommand);
            await Phone.WaitAsync(() => item.ShowAcknowledgeButton);
            await Phone.TapAsync(item.AcknowledgeHelpRequestCommand);
            await Phone.WaitAsync(() => item.CircleItemDto.HelpRequestWasAcknowledged);
            // The acknowledgement lands on the member's help record under the owner's oid, and the
            // button hides.
            Assert.Equal(amy.Oid, ben.Help.AcknowledgedByOid);
            Assert.False(item.ShowAcknowledgeButton);
        }

        /// <summary>
        /// What history is visible follows the member's link to the owner, not the owner's link to
        /// him. ShareHistory on the owner's link alone shows nothing.
        /// </summary>
        [Fact]
        public async Task History_OnlyWhatTheMemberShares()
        {
            var (phone, amy, ben) = await StartAsync();
            await using var _ = phone;
            Link(phone, amy, ben, CirclePermissions.ShareHistory);
            var bensCircle = Link(phone, ben, amy);
            phone.Api.Store.Log(ben, UserLogCategory.HelpRequested, "Help requested");
            var item = await OpenAsync(phone, "Ben Tester");
            await Phone.TapAsync(item.ShowHistoryCommand);
            var history = await phone.ViewModelAsync<CircleMemberHistoryViewModel>();
            await Phone.WaitAsync(() => history.NoPermissionToSeeHistory);
            Assert.Empty(history.UserLogs);

            // Changing the stored link grants the permission, and the refresh must read it from
            // the store again.
            bensCircle.Permissions = (int)CirclePermissions.ShareHistory;
            await Phone.TapAsync(history.RefreshCommand);
            await Phone.WaitAsync(() => history.UserLogs.Count == 1);
            Assert.False(history.NoPermissionToSeeHistory);
            Assert.Equal("Help requested", history.UserLogs[0].Details);
        }

        /// <summary>
        /// Removal asks for confirmation. Answering no keeps the link; answering yes deletes it and
        /// returns to the circle list.
        /// </summary>
        [Fact]
        public async Task Remove_AfterConfirm_FromTheMembersPage()
        {
            var (phone, amy, ben) = await StartAsync();
            await using var _ = phone;
            Link(phone, amy, ben);
            var item = await OpenAsync(phone, "Ben Tester");
            Assert.Equal(AppResources.ButtonRemove, item.ActionText);

            await Phone.TapAsync(item.ActionCommand);
            // The question is RemoveCircleItem filled with the member's full name, followed by a
            // question mark.
            Assert.Equal(string.Format(AppResources.RemoveCircleItem, "Ben Tester") + "?", (await Phone.AnswerAsync(false)).Message);
            Assert.Single(phone.Api.Store.Circle);

            await Phone.TapAsync(item.ActionCommand);
            await Phone.AnswerAsync(true);
            await Phone.WaitAsync(() => phone.CurrentPage is MyCircleView);
            Assert.Empty(phone.Api.Store.Circle);
            // The tab is reopened and its list must empty, so the removal reached the list as well
            // as the store.
            var circle = await MyCircleAsync(phone);
            await Phone.WaitAsync(() => circle.CircleItems.Count == 0);
        }
    }
}
