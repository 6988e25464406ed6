/*
 * Describes a payment card without its full number: last four digits, fingerprint, brand, funding,
 * country, expiry month and year, and whether the postal code and CVC checks passed.
 */
namespace Valbevex.Domain.Models
{
    public class CardDto
    {
        public string Last4 { get; set; }

        public string Fingerprint { get; set; }

        public string Brand { get; set; }

        public string Funding { get; set; }

        public string Country { get; set; }

        public long ExpMonth { get; set; }

        public long ExpYear { get; set; }

        public bool PassedAddressPostalCodeCheck { get; set; }

        public bool PassedCvcCheck { get; set; }
    }
}
