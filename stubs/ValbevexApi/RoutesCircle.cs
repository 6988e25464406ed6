// Stands in for the Valbevex web API: the circle (invites, accept/decline, permissions, removal) and the user logs.
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using static Valbevex.Api.Api;

namespace Valbevex.Api
{
    public static partial class Routes
    {
        /// <summary>A link of the caller's circle (or invite) named by its id or by the member's oid.</summary>
        static CircleLink MyLink(Store store, Account me, Guid id) =>
            store.Circle.FirstOrDefault(l => l.OwnerOid == me.Oid && (l.Id == id || (!l.IsInvite && l.MemberOid == id)))
            ?? throw Fail(404, "No member or invite of your circle has this id.");

        static void MapCircle(WebApplication app, Store store)
        {
            app.MapPost("/api/circle/invites", async (HttpContext c) =>
            {
                var (me, p) = await c.In<CircleInviteDto>();
                if (p.Oid != Guid.Empty && p.Oid != me.Oid)
                    throw Fail(403, "The invite's oid is not the signed-in user's.");
                var member = store.ByEmail(p.Email);
                if (member == me)
                    throw Fail(409, "You cannot invite yourself to your circle.");
                if (store.Circle.Any(l => l.OwnerOid == me.Oid && (member != null ? l.MemberOid == member.Oid : string.Equals(l.Email, p.Email, StringComparison.OrdinalIgnoreCase))))
                    throw Fail(409, $"{p.Email} is already in your circle or invited to it.");
                var link = new CircleLink
                {
                    Id = Guid.NewGuid(), OwnerOid = me.Oid, MemberOid = member?.Oid ?? Guid.Empty, Email = p.Email, FirstName = p.FirstName, LastName = p.LastName,
                    InviteMessage = p.InviteMessage, Permissions = p.GrantedPermission,
                };
                store.Circle.Add(link);
                Store.Say($"Email to {p.Email}: {me.Name} invites you to their circle. {p.InviteMessage}");
                return Ok(link.Id);
            });
            app.MapPost("/api/circle/invites/{id:guid}/resend", (HttpContext c, Guid id) =>
            {
                var me = c.Me();
                var link = MyLink(store, me, id);
                if (link.Status != CircleStatus.Pending)
                    throw Fail(409, "This invite has already been answered.");
                link.InviteMessage = c.Q("newMessage") ?? link.InviteMessage;
                Store.Say($"Email to {link.Email}: {me.Name} invites you to their circle. {link.InviteMessage}");
                return Results.Ok();
            });
            app.MapPost("/api/circle/actions", (HttpContext c) =>
            {
                var me = c.Me();
                var id = c.QGuid("id") ?? Guid.Empty;
                var action = c.QEnum("circleAction", CircleAction.NoAction);
                var link = store.Circle.FirstOrDefault(l => l.MemberOid == me.Oid && (l.Id == id || l.OwnerOid == id))
                    ?? throw Fail(404, "No invite to you has this id.");
                if (action == CircleAction.NoAction)
                    throw Fail(409, "Choose to accept or decline the invite.");
                link.Status = action == CircleAction.Accept ? CircleStatus.Accepted : CircleStatus.Declined;
                Store.Say($"Notifying {store.Find(link.OwnerOid).Name}: {me.Name} has {(action == CircleAction.Accept ? "accepted" : "declined")} your invite");
                return Results.Ok();
            });
            app.MapPut("/api/circle/members/{id:guid}/permissions", (HttpContext c, Guid id) =>
            {
                var me = c.Me();
                MyLink(store, me, id).Permissions = int.TryParse(c.Q("permissions"), out var p) ? p : throw Fail(409, "The permissions are missing.");
                return Results.Ok();
            });
            app.MapDelete("/api/circle/{id:guid}", (HttpContext c, Guid id) =>
            {
                var me = c.Me();
                var link = store.Circle.FirstOrDefault(l => l.Id == id && (l.OwnerOid == me.Oid || l.MemberOid == me.Oid))
                    ?? store.Circle.FirstOrDefault(l => !l.IsInvite && ((l.OwnerOid == me.Oid && l.MemberOid == id) || (l.MemberOid == me.Oid && l.OwnerOid == id)))
                    ?? throw Fail(404, "No member or invite of your circle has this id.");
                store.Circle.Remove(link);
                return Results.Ok();
            });

            // A user's own logs, or a circle member's when that member shares their history with the caller.
            app.MapGet("/api/users/logs", (HttpContext c) =>
            {
                var me = (Account)c.Items["me"];
                var user = store.Find(c.QGuid("oid") ?? me.Oid);
                if (user?.Profile == null)
                    throw Fail(404, "User not found.");
                if (!store.Shares(user, me, CirclePermissions.ShareHistory))
                    throw Fail(403, "This member does not share their history with you.");
                var paging = new PagingParameter();
                if (c.Q("pageNumber") != null)
                    paging.PageNumber = int.TryParse(c.Q("pageNumber"), out var n) ? n : 0;
                if (c.Q("pageSize") != null)
                    paging.PageSize = int.TryParse(c.Q("pageSize"), out var s) ? s : 0;
                Validate(paging);
                return Ok(new
                {
                    Items = user.Logs.AsEnumerable().Reverse().Skip((int)Math.Min(int.MaxValue, (paging.PageNumber - 1L) * paging.PageSize)).Take(paging.PageSize),
                    paging.PageNumber, paging.PageSize, TotalCount = user.Logs.Count,
                    TotalPages = (user.Logs.Count + paging.PageSize - 1) / paging.PageSize,
                });
            });
        }
    }
}
