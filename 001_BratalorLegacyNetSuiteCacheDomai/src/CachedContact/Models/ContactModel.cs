/*
 * Describes a cached contact: its name and contact details, the entity it belongs to, and whether
 * it is that entity's primary contact, plus the ETag and aggregate info that every aggregate model
 * here carries.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models
{
    public class ContactModel : IAggregateModel
    {
        public string Id { get; set; }

        public ContactPersonNameModel PersonName { get; set; }

        public ContactContactInfoModel ContactInfo { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Nullable here, unlike the customer's and partner's Subsidiary, so a contact can have no
        /// subsidiary.
        /// </summary>
        public SubsidiaryEnum? Subsidiary { get; set; }

        public string EntityId { get; set; }

        public bool IsPrimaryContact { get; set; }
    }
}
