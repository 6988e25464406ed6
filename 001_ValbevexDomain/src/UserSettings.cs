/*
 * User preference bits written as shifts over bits 0 to 8, so all nine together make 511.
 * GetSettings and AssignSettings in HelperExtensions pack and unpack them.
 */
using System;

namespace Valbevex.Domain
{
    [Flags]
    public enum UserSettings
    {
        SendGPS = (1 << 0),
        EmailForActivities = (1 << 1),
        EmailForHelpRequests = (1 << 2),
        EmailForCircle = (1 << 3),
        EmailForWellnessCheck = (1 << 4),

        // Notifications for IVR
        IvrForWellnessCheck = (1 << 5),
        IvrForWellnessCheckOverdueMemberOfCircle = (1 << 6),
        IvrForActivityOverdueMemberOfCircle = (1 << 7),
        IvrForHelpRequestMemberOfCircle = (1 << 8),
    }
}
