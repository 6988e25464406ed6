namespace Valbevex.Domain
{
    public class CircleInvite : CircleMemberBase
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
