// Stands in for the Valbevex web API: users, countries, email and phone verification, media, and the phone line.
using Valbevex.Domain;
using Valbevex.Domain.Models;
using static Valbevex.Api.Api;

namespace Valbevex.Api
{
    public static partial class Routes
    {
        /// <summary>
        /// Registers the user routes, then the activity routes, then the circle routes against one
        /// Store. Email verification compares the profile's address with the sign-in token's
        /// emails. When they differ, a fresh Guid code is printed as a link through Store.Say, and
        /// posting that code marks the account verified and passes its identity to Store.SignIn.
        /// Phone verification prints a random six-digit code over the chosen channel and approves
        /// only an exact match. The phone line files a recording under the first account whose
        /// verified number's digits end with the caller's digits, or are their end.
        /// </summary>
        public static void MapRoutes(this WebApplication app, Store store)
        {
            MapUsers(app, store);
            MapActivities(app, store);
            MapCircle(app, store);
        }

        /// <summary>The caller with a profile whose email is verified; 404 without a profile, 403 while unverified.</summary>
        static Account Verified(HttpContext c)
        {
            var me = c.Me();
            if (!me.EmailVerified)
                throw Fail(403, $"The email address {me.Profile.Email} has not been verified. Open the link sent to it, then try again.");
            return me;
        }

        /// <summary>Marks the profile's email verified when the token carries it; otherwise "emails" a code.</summary>
        static void CheckEmail(HttpContext c, Account me)
        {
            me.EmailVerified = me.Identity.Emails.Contains(me.Profile.Email, StringComparer.OrdinalIgnoreCase);
            me.EmailCode = me.EmailVerified ? null : Guid.NewGuid();
            if (me.EmailCode != null)
                Store.Say($"Email to {me.Profile.Email}: verify your address at {c.Request.Scheme}://{c.Request.Host}/api/verification/email?code={me.EmailCode} (POST)");
        }

        static void MapUsers(WebApplication app, Store store)
        {
            app.MapGet("/api/users/oid", (HttpContext c) => Ok(Verified(c).Oid));
            app.MapGet("/api/users/details", (HttpContext c) => Ok(store.Details(Verified(c))));
            app.MapGet("/api/users", (HttpContext c) => Ok(c.Me().Profile));
            app.MapPost("/api/users", async (HttpContext c) =>
            {
                var me = c.Me(false);
                if (me.Profile != null)
                    throw Fail(409, "A profile already exists for this sign-in.");
                var dto = await c.Body<UserDto>();
                Validate(dto);
                dto.Id = me.Id;
                dto.Oid = me.Oid;
                dto.ProfileImageId = null;
                dto.LastProfileImageUpdate = null;
                me.Profile = dto;
                CheckEmail(c, me);
                store.SignIn(me.Identity);
                return Ok(store.Details(me));
            });
            app.MapPut("/api/users", async (HttpContext c) =>
            {
                var (me, dto) = await c.In<UserDto>();
                var emailChanged = !string.Equals(dto.Email, me.Profile.Email, StringComparison.OrdinalIgnoreCase);
                (dto.Id, dto.Oid, dto.ProfileImageId, dto.LastProfileImageUpdate) = (me.Id, me.Oid, me.Profile.ProfileImageId, me.Profile.LastProfileImageUpdate);
                me.Profile = dto;
                if (emailChanged)
                    CheckEmail(c, me);
                return Ok(store.Details(me));
            });

            app.MapGet("/api/countries", () => Ok(Store.CountryList()));
            app.MapGet("/api/countries/{country}/regions", (string country) => Ok(Store.RegionList(country)));

            app.MapPost("/api/verification/email/resend", (HttpContext c) =>
            {
                var me = c.Me();
                if (me.EmailVerified)
                    throw Fail(409, "This email address is already verified.");
                CheckEmail(c, me);
                return Results.Ok();
            });
            app.MapPost("/api/verification/email", (HttpContext c) =>
            {
                var code = c.QGuid("code");
                var a = store.Accounts.Values.FirstOrDefault(x => code != null && x.EmailCode == code)
                    ?? throw Fail(404, "This verification link is not valid or was already used.");
                (a.EmailVerified, a.EmailCode) = (true, null);
                store.SignIn(a.Identity);
                Store.Say($"Email {a.Profile.Email} verified.");
                return Results.Ok();
            });

            app.MapPost("/api/verification/phone/send", (HttpContext c) =>
            {
                var me = c.Me();
                var channel = c.Q("channel")?.ToUpperInvariant();
                if (string.IsNullOrEmpty(me.Ivr.PhoneNumber))
                    throw Fail(409, "There is no phone number to verify.");
                if (channel is not ("SMS" or "VOICE" or "EMAIL"))
                    throw Fail(409, $"Unknown verification channel '{channel}'.");
                me.PhoneCode = Random.Shared.Next(0, 1000000).ToString("D6");
                Store.Say($"{channel} to {(channel == "EMAIL" ? me.Profile.Email : $"({me.Ivr.CountryCode}) {me.Ivr.PhoneNumber}")}: your verification code is {me.PhoneCode}");
                return Ok(me.Ivr);
            });
            app.MapPost("/api/verification/phone/check", (HttpContext c) =>
            {
                var me = c.Me();
                var approved = me.PhoneCode != null && c.Q("code")?.Trim() == me.PhoneCode;
                if (approved)
                    (me.Ivr.IsVerified, me.PhoneCode) = (true, null);
                return Ok(new UserPhoneNumberVerificationStatusDto { Status = approved ? PhoneVerificationStatus.Approved : PhoneVerificationStatus.Denied });
            });

            app.MapPost("/api/media", async (HttpContext c) =>
            {
                var me = c.Me();
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                var file = form?.Files["formFile"] ?? form?.Files.FirstOrDefault()
                    ?? throw new ApiError(422, new Valbevex.Domain.Errors.UnprocessableEntityError { Message = "A file is required.", Errors = [new() { Field = "formFile", Message = "RequiredError" }] });
                using var ms = new MemoryStream();
                await file.CopyToAsync(ms);
                var m = store.AddMedia(me, ms.ToArray(), file.ContentType ?? "application/octet-stream", file.FileName);
                if (c.QEnum("mediaCategory", MediaCategory.ProfileImage) == MediaCategory.ProfileImage)
                {
                    if (me.Profile.ProfileImageId is Guid old)
                        me.Media.Remove(old);
                    (me.Profile.ProfileImageId, me.Profile.LastProfileImageUpdate) = (m.Id, m.Created);
                }
                return Ok(Store.MediaDto(m));
            });
            app.MapGet("/api/media", (HttpContext c) =>
            {
                var me = (Account)c.Items["me"];
                var owner = store.Find(c.QGuid("oid") ?? me.Oid);
                var m = owner?.Media.GetValueOrDefault(c.QGuid("mid") ?? Guid.Empty) ?? throw Fail(404, "Media not found.");
                if (owner != me && !store.Circle.Any(l => (l.OwnerOid == owner.Oid && l.MemberOid == me.Oid) || (l.OwnerOid == me.Oid && l.MemberOid == owner.Oid)))
                    throw Fail(403, "This media belongs to someone outside your circle.");
                // Thumbnails are the original file: this server resizes nothing.
                c.Response.Headers[UserMediaDto.EIdHeader] = m.Id.ToString();
                c.Response.Headers[UserMediaDto.ETagHeader] = m.ETag;
                c.Response.Headers[UserMediaDto.ECreatedHeader] = m.Created.ToString("o");
                return Results.Bytes(m.Bytes, m.ContentType, m.FileName);
            });

            // The phone line: a caller from a verified IVR number leaves a voice message (the request body).
            app.MapPost("/ivr/recording", async (HttpContext c) =>
            {
                var from = new string((c.Q("from") ?? "").Where(char.IsDigit).ToArray());
                var a = store.Accounts.Values.FirstOrDefault(x => x.Ivr.IsVerified && from.Length > 0 && new string(x.Ivr.PhoneNumber.Where(char.IsDigit).ToArray()) is var n && n.Length > 0 && (from.EndsWith(n) || n.EndsWith(from)))
                    ?? throw Fail(404, "No account has this verified phone number.");
                using var ms = new MemoryStream();
                await c.Request.Body.CopyToAsync(ms);
                var m = store.AddMedia(a, ms.ToArray(), c.Request.ContentType ?? "audio/wav", "recording.wav");
                store.Log(a, UserLogCategory.IvrVoiceRecording, $"Voice message from {c.Q("from")}", null, m.Id);
                Store.Say($"Voice message of {m.Bytes.Length} bytes recorded for {a.Name}.");
                return Ok(Store.MediaDto(m));
            });
        }
    }
}
