/*
 * Call payload for an overdue wellness check, identified by check id and an optional report time.
 * OperationType is fixed to TYPE.
 */
using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckOverdueCallMetadata : IUserWellnessCheckCallMetadata
    {
        public const string TYPE = "WellnessCheckOverdueCall";

        public int UserWellnessCheckId { get; set; }
        public DateTime? CurrentReportTime { get; set; }
        public string OperationType => TYPE;
    }
}
