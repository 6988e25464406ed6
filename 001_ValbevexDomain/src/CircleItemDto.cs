using System;

namespace Valbevex.Domain
{
    /// <summary>
    /// One row of the circle list: a member of my circle, a circle I belong to (or both for the
    /// same person), or an invite I sent. UserId is mine, MemberId the other person's.
    /// </summary>
    public class CircleItemDto
    {
        public CircleMember CircleMember { get; set; }
        public CircleMember MemberOfCircle { get; set; }
        public CircleInvite CircleInvite { get; set; }
        public int MemberId { get; set; }
        public int UserId { get; set; }

        public CircleMemberBase CircleMemberBase => CircleMember ?? MemberOfCircle ?? (CircleMemberBase)CircleInvite;

        /// <summary>
        /// The other person: the member of my circle, or the owner of the circle I belong to.
        /// </summary>
        private User Person => CircleMember?.Member ?? MemberOfCircle?.User;

        public string FullName => CircleInvite != null
            ? CircleInvite.FirstName + " " + CircleInvite.LastName
            : Person?.FirstName + " " + Person?.LastName;
        public bool HasCircleInvite => CircleInvite != null;
        public bool HasRequestedHelp => Person?.HelpRequest != null;
        public bool HelpRequestWasAcknowledged => Person?.HelpRequest?.AcknowledgedTime != null;
        public bool IsOverdueForWellnessCheckReport => Person?.WellnessCheck?.IsOverdueToReport(DateTime.UtcNow) == true;
    }
}
