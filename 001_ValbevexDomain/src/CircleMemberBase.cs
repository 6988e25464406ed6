using System;

namespace Valbevex.Domain
{
    /// <summary>
    /// What a circle member and an invite share: the owner of the circle.
    /// </summary>
    public abstract class CircleMemberBase
    {
        public Guid Id { get; set; }
        public int UserId { get; set; }
        public User User { get; set; }
        /// <summary>
        /// What the circle's owner shares with the member (CirclePermissions flags).
        /// </summary>
        public int Permissions { get; set; }
        public string InviteMessage { get; set; }
    }
}
