/*
 * Carries an optional location for a help request.
 */
using Valbevex.Domain.Models;
using Newtonsoft.Json.Linq;

namespace Valbevex.Domain.Parameters
{
    public class HelpRequestParameter
    {
        public LocationDto? LocationDto { get; set; }
    }
}
