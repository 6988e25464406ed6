/*
 * Call payload for a wellness-check reminder, holding the check id and an optional report time.
 * OperationType is fixed to TYPE.
 */
using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class WellnessCheckReminderCallMetadata : IUserWellnessCheckCallMetadata
    {
        public const string TYPE = "WellnessCheckReminderCall";

        public int UserWellnessCheckId { get; set; }
        public DateTime? CurrentReportTime { get; set; }
        public string OperationType => TYPE;
    }
}
