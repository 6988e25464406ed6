/*
 * Same fields as the circle-member call payload, but with its own TYPE string. That string is the
 * only thing that tells the two kinds of operation apart.
 */
using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckOverdueCircleMemberContactMetadata : IUserWellnessCheckCallMetadata
    {
        public const string TYPE = "WellnessCheckOverdueCircleMemberContact";

        public int UserWellnessCheckId { get; set; }
        public DateTime? CurrentReportTime { get; set; }
        public Guid CircleMemberId { get; set; }
        public string OperationType => TYPE;
    }
}
