/*
 * Boolean user preferences for GPS, email and IVR alerts. Each maps to one UserSettings bit, and
 * HelperExtensions converts them to and from a single int.
 */
namespace Valbevex.Domain.Interfaces
{
    public interface IUserGeneralSettings
    {
        bool SendGPS { get; set; }

        bool EmailActivities { get; set; }

        bool EmailHelpRequests { get; set; }

        bool EmailCircleEvents { get; set; }

        bool EmailWellnessCheck { get; set; }

        bool IvrForWellnessCheck { get; set; }
        bool IvrForWellnessCheckOverdueMemberOfCircle { get; set; }
        bool IvrForActivityOverdueMemberOfCircle { get; set; }
        bool IvrForHelpRequestMemberOfCircle { get; set; }
    }
}
