/*
 * Describes an activity timer request: a required duration, an optional activity id and name, and
 * HighRisk and UpdateAcivity flags.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Models
{
    public class ActivityTimerDto
    {
        [DefaultValue(null)]
        public int? ActivityId { get; set; }
        public string? Name { get; set; }
        [Required]
        public int Duration { get; set; }
        [DefaultValue(false)]
        public bool HighRisk { get; set; }
        /// <summary>
        /// DefaultValue only describes the default to serializers and tools; an unset bool is false
        /// anyway.
        /// </summary>
        [DefaultValue(false)]
        public bool UpdateAcivity { get; set; }
    }
}
