/*
 * Operation payload for a wellness-check call, naming the check and an optional report time.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckCallMetadata : IOperationMetadata
    {
        int UserWellnessCheckId { get; set; }

        DateTime? CurrentReportTime { get; set; }
    }
}
