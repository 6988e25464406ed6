/*
 * Entry kinds for a user's log, grouped in bands of hundreds. The 200s cover activity timers, the
 * 300s help requests, the 500s wellness checks, and the 600s IVR calls and recordings.
 */
namespace Valbevex.Domain
{
    public enum UserLogCategory
    {
        ActivityStarted = 200,
        ActivityEnded = 201,
        ActivityOverdue = 202,
        ActivityGracePeriodEnded = 203,
        ActivityGracePeriodEndAcknowledged = 204,
        ActivityExtended = 205,
        ActivityTimerGracePeriodEndedAckowledgedByCircleMember = 206,

        HelpRequested = 300,
        HelpRequestEnded = 301,
        HelpRequestAcknowledged = 302,

        WellnessCheckReportOK = 500,
        WellnessCheckOverdueReport = 501,
        WellnessCheckOverdueReportAcknowledged = 502,
        WellnessCheckReportDueReminder = 503,
        WellnessCheckReportReportSkippedWhilePaused = 504,

        IvrVoiceRecording = 600,
        IvrWellnessCheckReportDueReminderCall = 601,
        IvrWellnessCheckReportOverdueCall = 602,
        IvrWellnessCheckReportOverdueCallToCircleMember = 603,
        IvrActivityTimerGracePeriodEndedCallToCircleMember = 604,
        /// <summary>
        /// 605 is not defined, so the IVR band jumps from 604 to 606.
        /// </summary>
        IvrHelpRequestCallToCircleMember = 606,
        IvrCallForwardedToNumber = 607,
        IvrCallAnsweringMachine = 608
    }
}
