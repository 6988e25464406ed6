/*
 * Holds the activity timer id and circle member id shared by the call and contact metadata
 * subclasses.
 */
using System;

namespace Valbevex.Domain.Models
{
    public class ActivityTimerGracePeriodEndedCircleMemberMetadataBase
    {
        public int ActivityTimerId { get; set; }
        public Guid CircleMemberId { get; set; }
    }
}
