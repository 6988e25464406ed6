/*
 * Holds the settings int and the HasWellnessCheck flag.
 */
namespace Valbevex.Domain.Models
{
    public class UserGeneralSettingsDto
    {
        public int UserSettings { get; set; }
        public bool HasWellnessCheck { get; set; }
    }
}
