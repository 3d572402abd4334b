/*
 * Describes a partner. Like a customer, it is either a person or a company, with contact info,
 * subsidiary and inactive flag; it also carries a partner code, tax id, payment method details and
 * commission eligibility, plus the shared ETag and aggregate info.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models
{
    public class PartnerModel : IAggregateModel
    {
        public string Id { get; set; }

        public PartnerPersonNameModel PersonName { get; set; }

        public PartnerContactInfoModel ContactInfo { get; set; }

        public PartnerPaymentMethodModel PaymentMethod { get; set; }

        public string ExternalId { get; set; }

        public string UserId { get; set; }

        public bool IsPerson { get; set; }

        public string CompanyName { get; set; }

        public bool IsInactive { get; set; }

        public SubsidiaryEnum Subsidiary { get; set; }

        public string PartnerCode { get; set; }

        public string TaxId { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// A plain bool, so an unset partner reads as not eligible for commission.
        /// </summary>
        public bool IsEligibleForCommission { get; set; }
    }
}
