/*
 * Requires the timer details and takes an optional location; a null ActivityTimerDto fails
 * validation.
 */
using Valbevex.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Parameters
{
    public class StartActivityTimerParameter
    {
        [Required]
        public ActivityTimerDto? ActivityTimerDto { get; set; }

        public LocationDto? LocationDto { get; set; }
    }
}
