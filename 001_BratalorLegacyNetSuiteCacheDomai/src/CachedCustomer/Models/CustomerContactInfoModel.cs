/*
 * Holds a customer's phone, email, fax, URL and default shipping and billing addresses.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
    public class CustomerContactInfoModel
    {
        public string Phone { get; set; }

        /// <summary>
        /// This is the only Required member, so validation fails when Email is null or empty.
        /// </summary>
        [Required]
        public string Email { get; set; }

        public string Fax { get; set; }

        public string Url { get; set; }

        public AddressModel DefaultShippingAddress { get; set; }

        public AddressModel DefaultBillingAddress { get; set; }
    }
}
