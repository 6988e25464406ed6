/*
 * Carries a possibly null sequence of activities as one response body.
 */
using System.Collections.Generic;

namespace Valbevex.Domain.Models
{
    public class ActivitiesDto
    {
        public IEnumerable<Activity>? Activities { get; set; }
    }
}
