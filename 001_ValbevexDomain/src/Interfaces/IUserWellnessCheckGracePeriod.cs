/*
 * Optional id and expiry time of a wellness-check grace period.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckGracePeriod
    {
        Guid? GracePeriodId { get; set; }

        DateTime? GracePeriodExpiryTime { get; set; }
    }
}
