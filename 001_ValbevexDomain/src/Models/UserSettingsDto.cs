/*
 * Combines both grace periods, each validated to 1 to 1440 with the GraceRange message, and the
 * settings int, in one type marked obsolete in favour of the split DTOs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    [Obsolete("User settings have been broken up in more specific DTOs. See UserGeneralSettingsDto and UserActivitySettingsDto")]
    public class UserSettingsDto
    {
        [Range(1, 1440, ErrorMessage = "GraceRange")]
        public int ActivityGracePeriod { get; set; }

        [Range(1, 1440, ErrorMessage = "GraceRange")]
        public int HighRiskActivityGracePeriod { get; set; }
        public int UserSettings { get; set; }
    }
}
