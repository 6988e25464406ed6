/*
 * Call payload for an overdue wellness check aimed at one circle member, named by CircleMemberId.
 * OperationType is fixed to TYPE.
 */
using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckOverdueCircleMemberCallMetadata : IUserWellnessCheckCallMetadata
    {
        public const string TYPE = "WellnessCheckOverdueCircleMemberCall";

        public int UserWellnessCheckId { get; set; }
        public DateTime? CurrentReportTime { get; set; }
        public Guid CircleMemberId { get; set; }
        public string OperationType => TYPE;
    }
}
