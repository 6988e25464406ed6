/*
 * Identifies the activity timer to end, with an optional location.
 */
using Valbevex.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Parameters
{
    public class EndActivityTimerParameter
    {
        [Required]
        public int ActivityTimerId { get; set; }

        public LocationDto? LocationDto { get; set; }
    }
}
