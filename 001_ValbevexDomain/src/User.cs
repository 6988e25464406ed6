using System;

namespace Valbevex.Domain
{
    public class User
    {
        public int Id { get; set; }
        public Guid Oid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public Guid? ProfileImageId { get; set; }
        public HelpRequest HelpRequest { get; set; }
        public UserWellnessCheck WellnessCheck { get; set; }
    }
}
