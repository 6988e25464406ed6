/*
 * Optional id and time of the next scheduled wellness check.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckNextCheck
    {
        Guid? NextCheckId { get; set; }

        DateTime? NextCheckTime { get; set; }
    }
}
