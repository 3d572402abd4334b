/*
 * Postal address with Line1, City and Country required. StreetAddressValidator turns blank fields
 * into null and rewrites Country and Province to the names its lookups return.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class StreetAddressModel
    {
        [Required]
        public string Line1 { get; set; }

        public string Line2 { get; set; }

        [Required]
        public string City { get; set; }

        public string Province { get; set; }

        public string PostalCode { get; set; }

        [Required]
        public string Country { get; set; }
    }
}
