/*
 * Bit flags for what a circle member is allowed to get or see. HasCirclePermission and
 * GetPermissions test and combine them as a plain int.
 */
using System;

namespace Valbevex.Domain
{
    [Flags]
    public enum CirclePermissions
    {
        ShareHistory = 1,
        NotifyOnOverdue = 2,
        NotifyOnHelpRequest = 4,
        ShareGPS = 8,
        NotifyOnWellnessCheckOverdue = 16,
        CallOnWellnessCheckOverdue = 32,
        CallOnActivityOverdue = 64,
        CallOnHelpRequest = 128,
    }
}
