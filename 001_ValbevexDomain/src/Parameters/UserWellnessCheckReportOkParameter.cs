/*
 * Carries an optional location sent with a wellness check OK report.
 */
using Valbevex.Domain.Models;

namespace Valbevex.Domain.Parameters
{
    public class UserWellnessCheckReportOkParameter
    {
        public LocationDto? LocationDto { get; set; }
    }
}
