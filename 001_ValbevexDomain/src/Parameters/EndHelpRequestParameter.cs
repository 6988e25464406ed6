/*
 * Carries only an optional location for ending a help request.
 */
using Valbevex.Domain.Models;

namespace Valbevex.Domain.Parameters
{
    public class EndHelpRequestParameter
    {
        public LocationDto? LocationDto { get; set; }
    }
}
