/*
 * Names an activity timer and the minutes to add, validated to 1 through 24 * 60 (one day), plus
 * an optional location.
 */
using Valbevex.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Parameters
{
    public class ExtendActivityTimerParameter
    {
        [Required]
        public int ActivityTimerId { get; set; }

        [Required]
        [Range(1, 24 * 60)]
        public int TimeInMinutes { get; set; }

        public LocationDto? LocationDto { get; set; }
    }
}
