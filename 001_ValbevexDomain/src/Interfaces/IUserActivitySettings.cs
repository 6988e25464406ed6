/*
 * Holds separate integer grace periods for ordinary and high-risk activities.
 */
namespace Valbevex.Domain.Interfaces
{
    public interface IUserActivitySettings
    {
        int ActivityGracePeriod { get; set; }
        int HighRiskActivityGracePeriod { get; set; }
    }
}
