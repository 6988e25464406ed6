namespace Valbevex.Domain
{
    /// <summary>
    /// User owns the circle and Member belongs to it.
    /// </summary>
    public class CircleMember : CircleMemberBase
    {
        public int MemberId { get; set; }
        public User Member { get; set; }
        public CircleStatus Status { get; set; }
    }
}
