/*
 * Extends ITimerMetadata with the integer id of a user wellness check.
 */
namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckTimerMetadata : ITimerMetadata
    {
        int UserWellnessCheckId { get; set; }
    }
}
