/*
 * Holds a contact's phone, email, fax, URL and default shipping and billing addresses. Unlike the
 * customer's contact info, no member is marked Required, so any of them may be null.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models
{
    public class ContactContactInfoModel
    {
        public string Phone { get; set; }

        public string Email { get; set; }

        public string Fax { get; set; }

        public string Url { get; set; }

        public AddressModel DefaultShippingAddress { get; set; }

        public AddressModel DefaultBillingAddress { get; set; }
    }
}
