/*
 * Holds both grace periods; validation accepts 1 to 1440 for each and reports the GraceRange
 * message otherwise.
 */
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    public class UserActivitySettingsDto
    {
        [Range(1, 1440, ErrorMessage = "GraceRange")]
        public int ActivityGracePeriod { get; set; }

        [Range(1, 1440, ErrorMessage = "GraceRange")]
        public int HighRiskActivityGracePeriod { get; set; }
    }
}
