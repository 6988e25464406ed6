/*
 * Marks a grace-period-ended circle member record as a call operation. OperationType returns the
 * fixed TYPE string, and the timer and member ids come from the base class.
 */
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class ActivityTimerGracePeriodEndedCircleMemberCallMetadata :
      ActivityTimerGracePeriodEndedCircleMemberMetadataBase, IOperationMetadata
    {
        public const string TYPE = "ActivityTimerGracePeriodEndedCircleMemberCallMetadata";

        public string OperationType => TYPE;
    }
}
