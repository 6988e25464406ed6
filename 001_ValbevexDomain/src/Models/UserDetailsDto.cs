/*
 * Extends UserDto with pro status, the settings int, and the user's help request, invites, circle
 * memberships and members, activities, activity timer, last GPS location and wellness check, so
 * one object carries the detailed view.
 */
using Valbevex.Domain.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Valbevex.Domain.Models
{
    public class UserDetailsDto : UserDto
    {
        public bool IsPro { get; set; }
        public int UserSettings { get; set; }
        public HelpRequest HelpRequest { get; set; }
        public List<CircleInvite>? Invites { get; set; }
        public List<CircleMember>? MemberOfCircles { get; set; }
        public List<CircleMember>? CircleMembers { get; set; }
        public List<Activity>? Activities { get; set; }
        public ActivityTimer ActivityTimer { get; set; }
        public GpsLocation LastReportedGpsLocation { get; set; }
        public UserWellnessCheck WellnessCheck { get; set; }
        /// <summary>
        /// Null when MemberOfCircles is null; otherwise true if any membership has Pending status,
        /// so an empty list gives false.
        /// </summary>
        public bool? HasPendingInvites => MemberOfCircles?.Any(c => c.Status == CircleStatus.Pending);
    }
}
