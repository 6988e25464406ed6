/*
 * Marks a grace-period-ended circle member record as a contact operation. OperationType returns
 * the fixed TYPE string, and the timer and member ids come from the base class.
 */
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class ActivityTimerGracePeriodEndedCircleMemberContactMetadata :
      ActivityTimerGracePeriodEndedCircleMemberMetadataBase, IOperationMetadata
    {
        public const string TYPE = "ActivityTimerGracePeriodEndedCircleMemberContactMetadata";

        public string OperationType => TYPE;
    }
}
