// Stands in for the Valbevex web API: activities and their timers, help requests, wellness checks and settings.
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using static Valbevex.Api.Api;

namespace Valbevex.Api
{
    public static partial class Routes
    {
        /// <summary>
        /// Keeps at most one running timer per account. Timer ids come from a counter that all
        /// accounts share and that starts over each time the routes are mapped. Extending moves the
        /// end to the later of the old end and now, plus the minutes asked for, and keeps the grace
        /// length. For example, a 30-minute timer with 15 minutes of grace, extended by 10 when 5
        /// are left, now ends 15 minutes after the call, with grace running to 30. Ending notifies
        /// the circle only if the timer had reached OverdueCircleNotified. Wellness-check settings
        /// and pauses need a pro check record. Pause times arrive as wall-clock times in the
        /// check's zone and are stored in UTC; a time skipped by a clock change is moved an hour
        /// later.
        /// </summary>
        static TimerRecord RunningTimer(Account me, int id) =>
            me.Timer != null && me.Timer.Id == id ? me.Timer : throw Fail(404, "No running activity timer has this id.");

        static UserWellnessCheck ProWellnessCheck(Account me) =>
            me.WellnessCheck ?? throw Fail(409, "Wellness checks are part of a pro subscription.");

        static UserWellnessCheck SaveWellnessCheck(Account me, UserWellnessCheckSettingsDto p)
        {
            var w = ProWellnessCheck(me);
            if (!p.AreTimesInProperOrder())
                throw Fail(409, "The second check-in time must come after the first.");
            if (!p.AreTimesProperlyApart())
                throw Fail(409, "Check-in times must be at least 5 hours apart.");
            if (!w.AreSettingsEqual(p))
            {
                (w.SelectedDays, w.CheckTime1, w.CheckTime2, w.AlternateCheckTime1, w.AlternateCheckTime2, w.TimeZoneId) = (p.SelectedDays, p.CheckTime1, p.CheckTime2, p.AlternateCheckTime1, p.AlternateCheckTime2, p.TimeZoneId);
                (w.CurrentReportTime, w.OverdueReportTime) = (Store.NextReportTime(w, DateTime.UtcNow.AddMinutes(-60)), null);
            }
            return w;
        }

        static void MapActivities(WebApplication app, Store store)
        {
            int timerIds = 0;

            app.MapGet("/api/activities", (HttpContext c) =>
            {
                var me = c.Me();
                return Ok(new ActivitiesDto { Activities = me.Activities.OrderBy(a => a.Id == me.Timer?.ActivityId ? 0 : 1).ThenBy(a => a.Name, StringComparer.CurrentCultureIgnoreCase).ToList() });
            });
            app.MapPost("/api/activities/timers", async (HttpContext c) =>
            {
                var (me, p) = await c.In<StartActivityTimerParameter>();
                Validate(p.ActivityTimerDto);
                if (me.Timer != null)
                    throw Fail(409, $"The activity \"{me.Timer.Name}\" is still running. End it before starting another one.");
                var dto = p.ActivityTimerDto;
                var activity = dto.ActivityId is int id ? me.Activities.FirstOrDefault(a => a.Id == id) ?? throw Fail(404, "Activity not found.") : null;
                if (dto.UpdateAcivity && activity == null && !string.IsNullOrWhiteSpace(dto.Name))
                    me.Activities.Add(activity = new Activity { Id = me.Activities.Select(a => a.Id).DefaultIfEmpty().Max() + 1 });
                if (dto.UpdateAcivity && activity != null)
                    (activity.Name, activity.Duration, activity.HighRisk) = (string.IsNullOrWhiteSpace(dto.Name) ? activity.Name : dto.Name, dto.Duration, dto.HighRisk);
                var now = DateTime.UtcNow;
                var grace = dto.HighRisk ? me.ActivitySettings.HighRiskActivityGracePeriod : me.ActivitySettings.ActivityGracePeriod;
                var t = me.Timer = new TimerRecord
                {
                    Id = ++timerIds, ActivityId = activity?.Id, Name = string.IsNullOrWhiteSpace(dto.Name) ? activity?.Name : dto.Name, HighRisk = dto.HighRisk,
                    Duration = dto.Duration, StartTime = now, EndTime = now.AddMinutes(dto.Duration), GracePeriodEndTime = now.AddMinutes(dto.Duration + grace),
                };
                store.Log(me, UserLogCategory.ActivityStarted, $"{t.Name} started for {t.Duration} min{(t.HighRisk ? " (high risk)" : "")}", store.Gps(me, p.LocationDto));
                return Ok(t);
            });
            app.MapPost("/api/activities/timers/extend", async (HttpContext c) =>
            {
                var (me, p) = await c.In<ExtendActivityTimerParameter>();
                var t = RunningTimer(me, p.ActivityTimerId);
                var now = DateTime.UtcNow;
                var grace = t.GracePeriodEndTime - t.EndTime;
                t.EndTime = (t.EndTime > now ? t.EndTime : now).AddMinutes(p.TimeInMinutes);
                (t.GracePeriodEndTime, t.State) = (t.EndTime + grace, ActivityTimerState.InProgress);
                store.Log(me, UserLogCategory.ActivityExtended, $"{t.Name} extended by {p.TimeInMinutes} min", store.Gps(me, p.LocationDto));
                return Ok(t);
            });
            app.MapPost("/api/activities/timers/end", async (HttpContext c) =>
            {
                var (me, p) = await c.In<EndActivityTimerParameter>();
                var t = RunningTimer(me, p.ActivityTimerId);
                me.Timer = null;
                if (t.State == ActivityTimerState.OverdueCircleNotified)
                    store.Notify(me, CirclePermissions.NotifyOnOverdue, $"has ended {t.Name}");
                store.Log(me, UserLogCategory.ActivityEnded, $"{t.Name} ended", store.Gps(me, p.LocationDto));
                return Results.Ok();
            });
            app.MapDelete("/api/activities/{activityId:int}", (HttpContext c, int activityId) =>
            {
                var me = c.Me();
                var a = me.Activities.FirstOrDefault(x => x.Id == activityId) ?? throw Fail(404, "Activity not found.");
                if (me.Timer?.ActivityId == activityId)
                    throw Fail(409, $"The activity \"{a.Name}\" is running. End it before deleting it.");
                me.Activities.Remove(a);
                return Results.Ok();
            });

            app.MapPost("/api/helprequests", async (HttpContext c) =>
            {
                var (me, p) = await c.In<HelpRequestParameter>();
                if (me.Help != null)
                    throw Fail(409, "Your help request is already open.");
                var gps = store.Gps(me, p.LocationDto);
                me.Help = new HelpRecord { Id = Guid.NewGuid(), UserOid = me.Oid, StartTime = DateTime.UtcNow, GpsLocation = gps };
                me.Help.NotifiedMembers = store.Notify(me, CirclePermissions.NotifyOnHelpRequest, "has requested help");
                store.Log(me, UserLogCategory.HelpRequested, $"Help requested; circle notified: {Store.Names(me.Help.NotifiedMembers)}", gps);
                return Ok(me.Help);
            });
            app.MapPost("/api/helprequests/end", async (HttpContext c) =>
            {
                var (me, p) = await c.In<EndHelpRequestParameter>();
                if (me.Help == null)
                    throw Fail(404, "You have no open help request.");
                me.Help = null;
                store.Notify(me, CirclePermissions.NotifyOnHelpRequest, "has ended the help request");
                store.Log(me, UserLogCategory.HelpRequestEnded, "Help request ended", store.Gps(me, p.LocationDto));
                return Results.Ok();
            });
            app.MapPost("/api/helprequests/acknowledge", (HttpContext c) =>
            {
                var me = c.Me();
                var requester = store.Find(c.QGuid("memberOid") ?? Guid.Empty);
                if (requester?.Help == null)
                    throw Fail(404, "This member has no open help request.");
                if (!store.Shares(requester, me, CirclePermissions.NotifyOnHelpRequest))
                    throw Fail(403, "You are not notified of this member's help requests.");
                if (requester.Help.AcknowledgedTime == null)
                {
                    (requester.Help.AcknowledgedTime, requester.Help.AcknowledgedByOid) = (DateTime.UtcNow, me.Oid);
                    store.Log(requester, UserLogCategory.HelpRequestAcknowledged, $"Help request acknowledged by {me.Name}");
                    Store.Say($"Notifying {requester.Name}: {me.Name} has acknowledged your help request");
                }
                return Results.Ok();
            });

            // GET reads a setting, PUT checks the body's DataAnnotations (422) and saves it.
            void Setting<T>(string path, Func<Account, object> get, Action<Account, T> set) where T : class
            {
                app.MapGet(path, (HttpContext c) => Ok(get(c.Me())));
                app.MapPut(path, async (HttpContext c) =>
                {
                    var (me, p) = await c.In<T>();
                    set(me, p);
                    return Results.Ok();
                });
            }
            Setting<UserGeneralSettingsDto>("/api/settings/general", me => new UserGeneralSettingsDto { UserSettings = me.Settings, HasWellnessCheck = me.WellnessCheck != null }, (me, p) => me.Settings = p.UserSettings);
            Setting<UserActivitySettingsDto>("/api/settings/activity", me => me.ActivitySettings, (me, p) => me.ActivitySettings = p);
            Setting<UserIvrSettingsDto>("/api/settings/ivr", me => me.Ivr, (me, p) =>
            {
                if (!me.IsPro)
                    throw Fail(409, "IVR phone calls are part of a pro subscription.");
                var same = p.PhoneNumber == me.Ivr.PhoneNumber && p.CountryCode == me.Ivr.CountryCode;
                (me.Ivr, me.PhoneCode) = (new() { PhoneNumber = p.PhoneNumber, CountryCode = p.CountryCode, IsVerified = same && me.Ivr.IsVerified }, same ? me.PhoneCode : null);
            });
            Setting<UserWellnessCheckSettingsDto>("/api/settings/wellnesscheck", me => me.WellnessCheck ?? new(), (me, p) => SaveWellnessCheck(me, p));
            // The app sends the wall-clock time the user picked for a pause; it is read in the check's time zone.
            Setting<UserWellnessCheckPauseSettingsDto>("/api/settings/wellnesscheck/pause", me =>
            {
                var w = me.WellnessCheck ?? new();
                return new UserWellnessCheckPauseSettingsDto { PauseStartTime = w.PauseStartTime is DateTime s ? DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(s, w.TimeZoneId.GetTimeZoneInfo()), DateTimeKind.Unspecified) : null, PauseDurationInHours = w.PauseDurationInHours };
            }, (me, p) =>
            {
                var w = ProWellnessCheck(me);
                if (p.PauseDurationInHours < 0)
                    throw Fail(409, "A pause cannot last less than 0 hours.");
                var tz = w.TimeZoneId.GetTimeZoneInfo();
                w.PauseStartTime = p.PauseStartTime is DateTime s ? TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(tz.IsInvalidTime(s) ? s.AddHours(1) : s, DateTimeKind.Unspecified), tz) : null;
                w.PauseDurationInHours = p.PauseDurationInHours;
            });
            app.MapPost("/api/wellnesscheck/ok", async (HttpContext c) =>
            {
                var (me, p) = await c.In<UserWellnessCheckReportOkParameter>();
                var w = ProWellnessCheck(me);
                var now = DateTime.UtcNow;
                if (!w.CanReport(now))
                    throw Fail(409, w.CurrentReportTime == null ? "No check-in is scheduled." : $"The next check-in can be reported from {w.CurrentReportTime.Value.AddMinutes(-180):u}.");
                var late = w.IsOverdueToReport(now);
                (w.LastReportTime, w.OverdueReportTime) = (now, null);
                if (late)
                {
                    w.CurrentReportTime = Store.NextReportTime(w, now);
                    store.Notify(me, CirclePermissions.NotifyOnWellnessCheckOverdue, "has reported OK after a missed check-in");
                }
                store.Log(me, UserLogCategory.WellnessCheckReportOK, late ? "Reported OK after the check-in was missed" : "Reported OK", store.Gps(me, p.LocationDto));
                return Ok(w);
            });
        }
    }
}
