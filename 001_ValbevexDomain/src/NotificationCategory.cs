/*
 * Notification kinds grouped by hundreds: 100s for circle invitations, 200s for activity timers,
 * 300s for help requests, 400s for URLs and 500s for wellness checks. Zero means unspecified.
 */
namespace Valbevex.Domain
{
    public enum NotificationCategory
    {
        Unspecified = 0,

        CircleInvitation = 100,
        CircleInvitationAccepted = 101,
        CircleInvitationDeclined = 102,

        ActivityUserHasStartedActivity = 200,
        ActivityUserHasEndedActivity = 201,
        ActivityUserOverdue = 202,
        ActivityGracePeriodEndedNotifyCircle = 203,
        ActivityUserHasEndedActivityAfterCircleNotified = 204,
        ActivityUserGracePeriodEnded = 205,
        ActivityCircleAcknowledgedOverdue = 206,

        UserHasRequestedHelp = 300,
        UserHasEndedAHelpRequest = 301,
        MemberHasAcknowledgedHelpRequest = 302,

        /// <summary>
        /// Both codes in the 400 band name a URL rather than an event.
        /// </summary>
        MemberOfUrl = 400,
        StatusUrl = 401,

        WellnessCheckReminder = 500,
        WellnessCheckOverdue = 501,
        WellnessCheckUserIsOverdue = 502,
        WellnessCheckUserReportAfterOverdue = 503,
        WellnessCheckCircleAcknowledgedOverdue = 504
	}
}
