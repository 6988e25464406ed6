/*
 * Pins the domain rules behind the screens by calling them directly at fixed times: the
 * wellness-check report window, the overdue and pause rules, the order and spacing of check times,
 * and the bit masks for permissions, days and settings. Every time is measured from a fixed UTC
 * noon, so each case reads as hours or minutes before or after it. The mask round trips use small
 * local property bags that implement the domain interfaces, with reflection picking the one
 * property each case tests.
 */
using System;
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Valbevex.Domain.Interfaces;
using Valbevex.Domain.Models;
using Xunit;

namespace GarleRex.Tests;

public class DomainRulesTests
{
    static readonly DateTime Noon = new DateTime(2024, 5, 6, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The check is due at Noon. A null lastReport means nothing has been reported yet, and a null
    /// overdue means no stored overdue time.
    /// </summary>
    static UserWellnessCheck Check(DateTime? lastReport = null, DateTime? overdue = null)
        => new UserWellnessCheck { CurrentReportTime = Noon, LastReportTime = lastReport, OverdueReportTime = overdue };

    #region Wellness check
    [Fact]
    public void ReportWindow_RunsFromThreeHoursBeforeToOneHourAfter_AndOverdueChecksCanStillBeReported()
    {
        // A call on a null check returns false instead of throwing, so these rules are extension
        // methods that accept null. A check with no report time is never in its window.
        Assert.False(((UserWellnessCheck)null).IsWithinReportPeriod(Noon));
        Assert.False(new UserWellnessCheck().IsWithinReportPeriod(Noon));
        // The window opens strictly after three hours before the report time: exactly minus three
        // hours is out, one minute later is in, and one hour after is already out.
        Assert.False(Check().IsWithinReportPeriod(Noon.AddHours(-3)));
        Assert.True(Check().IsWithinReportPeriod(Noon.AddHours(-3).AddMinutes(1)));
        Assert.False(Check().IsWithinReportPeriod(Noon.AddHours(1)));

        // CanReport reaches past the window: two hours after noon an unreported check can still be
        // reported, four hours before it cannot, and a report made at noon closes it.
        Assert.False(Check().CanReport(Noon.AddHours(-4)));
        Assert.True(Check().CanReport(Noon.AddHours(2)));
        Assert.False(Check(lastReport: Noon).CanReport(Noon.AddHours(2)));
    }

    [Fact]
    public void Overdue_AfterTheStoredOverdueTime_OrMoreThanAnHourPastAnUnreportedCheck()
    {
        Assert.False(((UserWellnessCheck)null).IsOverdueToReport(Noon));
        Assert.False(new UserWellnessCheck().IsOverdueToReport(Noon));
        // A stored overdue time applies even when a report exists: with 12:30 stored, a check at
        // 12:31 is overdue.
        Assert.True(Check(lastReport: Noon, overdue: Noon.AddMinutes(30)).IsOverdueToReport(Noon.AddMinutes(31)));
        // Without a stored time, an unreported check turns overdue only after a full hour: 60
        // minutes past noon is not overdue, 61 minutes is.
        Assert.False(Check().IsOverdueToReport(Noon.AddHours(1)));
        Assert.True(Check().IsOverdueToReport(Noon.AddMinutes(61)));
        // A report at 10:00 falls inside the window that opened after 09:00, so it counts for this
        // check.
        Assert.False(Check(lastReport: Noon.AddHours(-2)).IsOverdueToReport(Noon.AddMinutes(61)));
        // a report from before this check's window belongs to the previous check
        Assert.True(Check(lastReport: Noon.AddHours(-3)).IsOverdueToReport(Noon.AddMinutes(61)));
    }

    [Fact]
    public void Paused_AfterItsStartForItsHours_OrForeverWithZeroHours()
    {
        UserWellnessCheck Pause(int? hours) => new UserWellnessCheck { PauseStartTime = Noon, PauseDurationInHours = hours };
        // With no start time there is no pause, whatever the duration.
        Assert.False(new UserWellnessCheck { PauseDurationInHours = 3 }.IsPaused(Noon.AddHours(1)));
        Assert.False(Pause(null).IsPaused(Noon.AddHours(1)));
        // The start itself is not paused. The pause holds up to one tick before start plus three
        // hours and ends exactly at three hours.
        Assert.False(Pause(3).IsPaused(Noon));
        Assert.True(Pause(3).IsPaused(Noon.AddHours(3).AddTicks(-1)));
        Assert.False(Pause(3).IsPaused(Noon.AddHours(3)));
        // Zero hours means an open-ended pause, still in force a year later.
        Assert.True(Pause(0).IsPaused(Noon.AddYears(1)));
    }
    #endregion

    #region Wellness check settings
    static UserWellnessCheckSettingsDto Times(string t1, string t2, string alt1, string alt2)
    {
        // A missing time stays null, so it is left out rather than read as midnight.
        TimeSpan? T(string s) => s == null ? null : TimeSpan.Parse(s);
        return new UserWellnessCheckSettingsDto { CheckTime1 = T(t1), CheckTime2 = T(t2), AlternateCheckTime1 = T(alt1), AlternateCheckTime2 = T(alt2) };
    }

    /// <summary>
    /// A pair is compared only when both of its times are set. Equal times pass, so only a
    /// later-then-earlier pair such as 20:00 then 08:00 fails.
    /// </summary>
    [Theory]
    [InlineData(null, null, null, null, true)]
    [InlineData("20:00", "08:00", null, null, false)]
    [InlineData(null, null, "21:00", "09:00", false)]
    [InlineData("08:00", "08:00", "21:00", null, true)]
    public void TimesInProperOrder_WhenEachFullPairIsAscending(string t1, string t2, string alt1, string alt2, bool expected)
        => Assert.Equal(expected, Times(t1, t2, alt1, alt2).AreTimesInProperOrder());

    /// <summary>
    /// Gaps are measured around a 24-hour clock, so 02:00 and 22:00 are four hours apart over
    /// midnight and fail. Across sets, the cases check the latest main time against the earliest
    /// alternate and the reverse, each wrapping past midnight: 21:00 to 01:00 is four hours. The
    /// interleaved 08:00/14:00 and 10:00/16:00 case passes, so times of different sets are not all
    /// compared pairwise.
    /// </summary>
    [Theory]
    [InlineData("08:00", "13:00", null, null, true)]     // exactly 5 hours is enough
    [InlineData("08:00", "12:59", null, null, false)]    // pair too close forward
    [InlineData("02:00", "22:00", null, null, false)]    // pair too close across midnight
    [InlineData(null, null, "08:00", "12:00", false)]
    [InlineData(null, null, "02:00", "22:00", false)]
    [InlineData("08:00", "14:00", "10:00", "16:00", true)]
    [InlineData("09:00", "21:00", "01:00", "13:00", false)] // latest main to earliest alternate
    [InlineData("03:00", "15:00", "08:00", "23:00", false)] // latest alternate to earliest main
    [InlineData(null, "22:00", "02:00", null, false)]       // single times of each set still compared
    public void TimesProperlyApart_WhenEveryGapIsAtLeastFiveHours(string t1, string t2, string alt1, string alt2, bool expected)
        => Assert.Equal(expected, Times(t1, t2, alt1, alt2).AreTimesProperlyApart());
    #endregion

    #region Masks
    /// <summary>
    /// A mask check needs every bit of the asked flag, for days as for permissions: one bit of a
    /// two-bit flag is not enough. A zero mask has Days.None.
    /// </summary>
    [Fact]
    public void MaskChecks_NeedEveryBitOfTheFlag()
    {
        int mask = (int)(CirclePermissions.ShareGPS | CirclePermissions.CallOnHelpRequest);
        Assert.True(mask.HasCirclePermission(CirclePermissions.ShareGPS));
        Assert.False(mask.HasCirclePermission(CirclePermissions.ShareHistory));
        Assert.False(((int)CirclePermissions.ShareGPS).HasCirclePermission(CirclePermissions.ShareGPS | CirclePermissions.CallOnHelpRequest));
        Assert.True(((int)Days.WeekDays).HasDay(Days.Friday));
        Assert.False(((int)(Days.WeekDays | Days.Saturday)).HasDay(Days.WeekendDays));
        Assert.True(0.HasDay(Days.None));
    }

    [Theory]
    [InlineData("NotifyOnOverdueWellnessCheck", CirclePermissions.NotifyOnWellnessCheckOverdue)]
    public void Permissions_EachSettingIsItsOwnBitBothWays(string setting, CirclePermissions flag)
        => CheckBit<ICircleMemberSettings>(new MemberSettings(), setting, (int)flag, 0xFF, m => m.GetPermissions(), (m, p) => m.AssignPermissions(p));

    [Theory]
    [InlineData("EmailCircleEvents", UserSettings.EmailForCircle)]
    public void Settings_EachSettingIsItsOwnBitBothWays(string setting, UserSettings flag)
        => CheckBit<IUserGeneralSettings>(new GeneralSettings(), setting, (int)flag, 0x1FF, m => m.GetSettings(), (m, s) => m.AssignSettings(s));

    // Get packs only this property into its bit; Assign of every other bit clears this property
    // (it overwrites) and sets the rest, which Get packs back unchanged.
    static void CheckBit<T>(T model, string setting, int flag, int all, Func<T, int> get, Action<T, int> assign)
    {
        // GetProperty returns null for a name that does not exist, so SetValue throws and the case
        // fails.
        var property = typeof(T).GetProperty(setting);
        property.SetValue(model, true);
        Assert.Equal(flag, get(model));
        // Worked case: with flag 0x08 and all 0xFF, Assign receives 0xF7. That must turn this
        // property off and the seven others on, and Get must pack 0xF7 back.
        assign(model, all & ~flag);
        Assert.False((bool)property.GetValue(model));
        Assert.Equal(all & ~flag, get(model));
    }

    /// <summary>
    /// Holds only the eight flags as plain settable properties, so GetPermissions and
    /// AssignPermissions act on nothing but these values.
    /// </summary>
    class MemberSettings : ICircleMemberSettings
    {
        public bool ShareMyHistory { get; set; }
        public bool NotifyOnOverdueActivity { get; set; }
        public bool CallOnOverdueActivity { get; set; }
        public bool NotifyOnHelpRequest { get; set; }
        public bool CallOnHelpRequest { get; set; }
        public bool ShareGPS { get; set; }
        public bool NotifyOnOverdueWellnessCheck { get; set; }
        public bool CallOnOverdueWellnessCheck { get; set; }
    }

    /// <summary>
    /// Holds the nine general flags as plain properties, so GetSettings and AssignSettings work on
    /// just these.
    /// </summary>
    class GeneralSettings : IUserGeneralSettings
    {
        public bool SendGPS { get; set; }
        public bool EmailActivities { get; set; }
        public bool EmailHelpRequests { get; set; }
        public bool EmailCircleEvents { get; set; }
        public bool EmailWellnessCheck { get; set; }
        public bool IvrForWellnessCheck { get; set; }
        public bool IvrForWellnessCheckOverdueMemberOfCircle { get; set; }
        public bool IvrForActivityOverdueMemberOfCircle { get; set; }
        public bool IvrForHelpRequestMemberOfCircle { get; set; }
    }
    #endregion
}
