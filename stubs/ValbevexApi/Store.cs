// Stands in for the Valbevex web API: the in-memory store (accounts, circles, timers, logs, media) and its timed rules.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Valbevex.Domain.Models;

namespace Valbevex.Api
{
    /// <summary>One signed-in identity and, once created, its profile and everything the user owns.</summary>
    public class Account
    {
        public Guid Oid;
        public int Id;
        public Identity Identity;
        public UserDto Profile;
        public bool IsPro, EmailVerified;
        public Guid? EmailCode;
        public int Settings = (int)(UserSettings.SendGPS | UserSettings.EmailForActivities | UserSettings.EmailForHelpRequests | UserSettings.EmailForCircle);
        public UserActivitySettingsDto ActivitySettings = new() { ActivityGracePeriod = 15, HighRiskActivityGracePeriod = 5 };
        public UserIvrSettingsDto Ivr = new();
        public string PhoneCode;
        public UserWellnessCheck WellnessCheck;
        public List<Activity> Activities = [];
        public TimerRecord Timer;
        public HelpRecord Help;
        public GpsLocation LastGps;
        public List<UserLog> Logs = [];
        public Dictionary<Guid, Media> Media = [];
        public string Name => Profile == null ? Identity?.Name : $"{Profile.FirstName} {Profile.LastName}";
    }

    /// <summary>A running activity timer, sent as ActivityTimer.</summary>
    public class TimerRecord
    {
        public int Id, Duration;
        public int? ActivityId;
        public string Name;
        public bool HighRisk;
        public DateTime StartTime, EndTime, GracePeriodEndTime;
        public ActivityTimerState State = ActivityTimerState.InProgress;
    }

    /// <summary>An open help request, sent as HelpRequest.</summary>
    public class HelpRecord
    {
        public Guid Id, UserOid;
        public DateTime StartTime;
        public GpsLocation GpsLocation;
        public DateTime? AcknowledgedTime;
        public Guid? AcknowledgedByOid;
        public List<string> NotifiedMembers = [];
    }

    /// <summary>An uploaded or recorded file.</summary>
    public record Media(Guid Id, Guid Oid, DateTime Created, string ETag, string ContentType, string FileName, byte[] Bytes);

    /// <summary>Owner's circle holds Member (Status Pending until the member accepts); or an invite to an email
    /// nobody has signed in with yet (MemberOid empty). Permissions are what the owner shares (CirclePermissions).</summary>
    public class CircleLink
    {
        public Guid Id, OwnerOid, MemberOid;
        public string Email, FirstName, LastName, InviteMessage;
        public int Permissions;
        public CircleStatus Status = CircleStatus.Pending;
        public bool IsInvite => MemberOid == Guid.Empty;
    }

    public class Store(string[] proEmails)
    {
        public readonly Dictionary<Guid, Account> Accounts = [];
        public readonly List<CircleLink> Circle = [];
        int _nextId;

        public static void Say(string line) => Console.WriteLine("[Valbevex API] " + line.TrimEnd());

        public Account Find(Guid oid) => Accounts.GetValueOrDefault(oid);

        IEnumerable<string> EmailsOf(Account a) =>
            a.Identity.Emails.Concat(a.Profile != null && a.EmailVerified ? [a.Profile.Email] : []);

        /// <summary>Gets or makes the account of a token, and hands it the invites sent to its emails.</summary>
        public Account SignIn(Identity who)
        {
            if (!Accounts.TryGetValue(who.Oid, out var a))
                Accounts[who.Oid] = a = new Account { Oid = who.Oid, Id = ++_nextId };
            a.Identity = who;
            a.IsPro = EmailsOf(a).Any(e => proEmails.Contains(e, StringComparer.OrdinalIgnoreCase));
            if (a.IsPro && a.WellnessCheck == null)
                a.WellnessCheck = new UserWellnessCheck();
            if (a.Profile != null)
                foreach (var i in Circle.Where(l => l.IsInvite && l.OwnerOid != a.Oid && EmailsOf(a).Contains(l.Email, StringComparer.OrdinalIgnoreCase)))
                    i.MemberOid = a.Oid;
            return a;
        }

        public Account ByEmail(string email) => Accounts.Values.FirstOrDefault(a => a.Profile != null && EmailsOf(a).Contains(email, StringComparer.OrdinalIgnoreCase));

        public void Log(Account a, UserLogCategory category, string details, GpsLocation gps = null, Guid? mediaId = null) =>
            a.Logs.Add(new UserLog { UserOid = a.Oid, Category = category, CreatedTime = DateTime.UtcNow, Details = details, GpsLocationJson = gps == null ? null : JsonConvert.SerializeObject(gps), MediaId = mediaId });

        public GpsLocation Gps(Account a, LocationDto l) =>
            l == null ? null : a.LastGps = new GpsLocation { Latitude = l.Latitude, Longitude = l.Longitude };

        /// <summary>Accepted links of the owner's circle whose member gets the given permission.</summary>
        public IEnumerable<CircleLink> MembersWith(Account owner, CirclePermissions p) =>
            Circle.Where(l => l.OwnerOid == owner.Oid && !l.IsInvite && l.Status == CircleStatus.Accepted && l.Permissions.HasCirclePermission(p));

        public static string Names(List<string> names) => names.Count == 0 ? "nobody" : string.Join(", ", names);

        public List<string> Notify(Account owner, CirclePermissions p, string what)
        {
            var names = MembersWith(owner, p).Select(l => Find(l.MemberOid).Name).ToList();
            if (names.Count > 0)
                Say($"Notifying {string.Join(", ", names)}: {owner.Name} {what}");
            return names;
        }

        /// <summary>True when viewer is in owner's circle (accepted) and owner shares p with them.</summary>
        public bool Shares(Account owner, Account viewer, CirclePermissions p) =>
            owner == viewer || MembersWith(owner, p).Any(l => l.MemberOid == viewer.Oid);

        #region Timed rules
        public void Tick(DateTime now)
        {
            foreach (var a in Accounts.Values)
            {
                var t = a.Timer;
                if (t != null && t.State == ActivityTimerState.InProgress && now > t.EndTime)
                {
                    t.State = ActivityTimerState.OverdueGracePeriod;
                    Log(a, UserLogCategory.ActivityOverdue, $"{t.Name} is overdue");
                }
                if (t != null && t.State == ActivityTimerState.OverdueGracePeriod && now > t.GracePeriodEndTime)
                {
                    t.State = ActivityTimerState.OverdueCircleNotified;
                    var names = Notify(a, CirclePermissions.NotifyOnOverdue, $"is overdue from {t.Name}");
                    Log(a, UserLogCategory.ActivityGracePeriodEnded, $"{t.Name}: grace period ended; circle notified: {Names(names)}");
                }
                var w = a.WellnessCheck;
                if (w?.CurrentReportTime is DateTime due && now > due.AddMinutes(60))
                {
                    if (w.HasUserReported())
                        w.CurrentReportTime = NextReportTime(w, now);
                    else if (w.IsPaused(due))
                    {
                        Log(a, UserLogCategory.WellnessCheckReportReportSkippedWhilePaused, $"Check-in of {due:u} skipped while paused");
                        w.CurrentReportTime = NextReportTime(w, now);
                    }
                    else if (w.OverdueReportTime == null)
                    {
                        w.OverdueReportTime = due.AddMinutes(60);
                        var names = Notify(a, CirclePermissions.NotifyOnWellnessCheckOverdue, "has missed a wellness check-in");
                        Log(a, UserLogCategory.WellnessCheckOverdueReport, $"Check-in of {due:u} missed; circle notified: {Names(names)}");
                    }
                }
            }
        }

        /// <summary>The first check time after the given UTC time: CheckTime1/2 on the selected days, the alternate
        /// times on the other days, read in the check's time zone.</summary>
        public static DateTime? NextReportTime(UserWellnessCheck w, DateTime afterUtc)
        {
            var tz = w.TimeZoneId.GetTimeZoneInfo();
            var today = TimeZoneInfo.ConvertTimeFromUtc(afterUtc, tz).Date;
            DateTime? best = null;
            for (var d = -1; d <= 8; d++)
            {
                var day = today.AddDays(d);
                var bit = (Days)(1 << (((int)day.DayOfWeek + 6) % 7));
                TimeSpan?[] times = w.SelectedDays.HasDay(bit) ? [w.CheckTime1, w.CheckTime2] : [w.AlternateCheckTime1, w.AlternateCheckTime2];
                foreach (var time in times.Where(x => x != null).Select(x => DateTime.SpecifyKind(day + x.Value, DateTimeKind.Unspecified)))
                {
                    if (tz.IsInvalidTime(time))
                        continue;
                    var utc = TimeZoneInfo.ConvertTimeToUtc(time, tz);
                    if (utc > afterUtc && (best == null || utc < best))
                        best = utc;
                }
            }
            return best;
        }
        #endregion

        #region What the app reads
        /// <summary>Another user as a viewer sees them: help request and wellness check only where shared.</summary>
        public object UserView(Account u, Account viewer) => u == null ? null : new
        {
            u.Id, u.Oid, u.Profile?.FirstName, u.Profile?.LastName, u.Profile?.Email, u.Profile?.ProfileImageId,
            HelpRequest = Shares(u, viewer, CirclePermissions.NotifyOnHelpRequest) ? u.Help : null,
            WellnessCheck = Shares(u, viewer, CirclePermissions.NotifyOnWellnessCheckOverdue) ? u.WellnessCheck : null,
            LastReportedGpsLocation = Shares(u, viewer, CirclePermissions.ShareGPS) ? u.LastGps : null,
        };

        object LinkView(CircleLink l, Account viewer) => new
        {
            l.Id, UserId = Find(l.OwnerOid).Id, User = UserView(Find(l.OwnerOid), viewer), MemberId = Find(l.MemberOid)?.Id ?? 0,
            Member = UserView(Find(l.MemberOid), viewer), l.Status, l.Permissions, l.InviteMessage, l.Email, l.FirstName, l.LastName,
            GrantedPermission = l.Permissions,
        };

        public JObject Details(Account a)
        {
            var j = JObject.FromObject(a.Profile);
            j["IsPro"] = a.IsPro;
            j["UserSettings"] = a.Settings;
            j["HelpRequest"] = a.Help == null ? null : JToken.FromObject(a.Help);
            j["Invites"] = JToken.FromObject(Circle.Where(l => l.OwnerOid == a.Oid && l.IsInvite).Select(l => LinkView(l, a)));
            j["MemberOfCircles"] = JToken.FromObject(Circle.Where(l => l.MemberOid == a.Oid).Select(l => LinkView(l, a)));
            j["CircleMembers"] = JToken.FromObject(Circle.Where(l => l.OwnerOid == a.Oid && !l.IsInvite).Select(l => LinkView(l, a)));
            j["Activities"] = JToken.FromObject(a.Activities);
            j["ActivityTimer"] = a.Timer == null ? null : JToken.FromObject(a.Timer);
            j["LastReportedGpsLocation"] = a.LastGps == null ? null : JToken.FromObject(a.LastGps);
            j["WellnessCheck"] = a.WellnessCheck == null ? null : JToken.FromObject(a.WellnessCheck);
            return j;
        }

        public static UserMediaDto MediaDto(Media m) =>
            new() { Id = m.Id, Oid = m.Oid, Created = m.Created, ETag = m.ETag, ContentType = m.ContentType, FilePath = m.FileName };

        public Media AddMedia(Account a, byte[] bytes, string contentType, string fileName)
        {
            var m = new Media(Guid.NewGuid(), a.Oid, DateTime.UtcNow, Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(bytes))[..16], contentType, fileName, bytes);
            return a.Media[m.Id] = m;
        }
        #endregion

        #region Countries
        static readonly Dictionary<string, string> Countries = new()
        {
            ["CA"] = "Canada|AB:Alberta,BC:British Columbia,MB:Manitoba,NB:New Brunswick,NL:Newfoundland and Labrador,NS:Nova Scotia,NT:Northwest Territories,NU:Nunavut,ON:Ontario,PE:Prince Edward Island,QC:Quebec,SK:Saskatchewan,YT:Yukon",
            ["US"] = "United States|AL:Alabama,AK:Alaska,AZ:Arizona,AR:Arkansas,CA:California,CO:Colorado,CT:Connecticut,DE:Delaware,DC:District of Columbia,FL:Florida,GA:Georgia,HI:Hawaii,ID:Idaho,IL:Illinois,IN:Indiana,IA:Iowa,KS:Kansas,KY:Kentucky,LA:Louisiana,ME:Maine,MD:Maryland,MA:Massachusetts,MI:Michigan,MN:Minnesota,MS:Mississippi,MO:Missouri,MT:Montana,NE:Nebraska,NV:Nevada,NH:New Hampshire,NJ:New Jersey,NM:New Mexico,NY:New York,NC:North Carolina,ND:North Dakota,OH:Ohio,OK:Oklahoma,OR:Oregon,PA:Pennsylvania,RI:Rhode Island,SC:South Carolina,SD:South Dakota,TN:Tennessee,TX:Texas,UT:Utah,VT:Vermont,VA:Virginia,WA:Washington,WV:West Virginia,WI:Wisconsin,WY:Wyoming",
            ["GB"] = "United Kingdom|ENG:England,NIR:Northern Ireland,SCT:Scotland,WLS:Wales",
        };

        public static List<ItemDto> CountryList() => Countries.Select(c => new ItemDto(c.Value.Split('|')[0], c.Key)).OrderBy(i => i.Text).ToList();

        public static List<ItemDto> RegionList(string country) =>
            Countries.TryGetValue(country?.ToUpperInvariant() ?? "", out var c)
                ? c.Split('|')[1].Split(',').Select(r => r.Split(':')).Select(r => new ItemDto(r[1], r[0])).ToList()
                : [];
        #endregion
    }
}
