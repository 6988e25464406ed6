/*
 * Carries a circle invitation: a required Oid and email, an optional message, the granted
 * permission as an int, and the invitee's first and last name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    public class CircleInviteDto
    {
        [Required]
        public Guid Oid { get; set; }

        [Required]
        public string Email { get; set; }

        public string InviteMessage { get; set; }

        public int GrantedPermission { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
