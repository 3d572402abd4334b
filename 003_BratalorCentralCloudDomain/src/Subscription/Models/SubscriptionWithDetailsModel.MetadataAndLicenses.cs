/*
 * Declares part of the partial SubscriptionWithDetailsModel, bundling a subscription with its
 * metadata, customer metadata, licenses, product, recurring add-ons, renewal and referral data. In
 * this part only Subscription, Metadata and CustomerMetadata carry [Required]; the rest may be
 * null.
 */
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public partial class SubscriptionWithDetailsModel
    {
        [Required]
        public SubscriptionModel Subscription { get; set; }

        [Required]
        public SubscriptionMetadataModel Metadata { get; set; }

        [Required]
        public CustomerMetadataModel CustomerMetadata { get; set; }

        public ProLicenseModel? ProLicense { get; set; }

        /// <summary>
        /// A second license slot next to ProLicense; either may be null independently of the other.
        /// </summary>
        public ProLicenseModel? ProLicense2 { get; set; }

        public CompassLicenseModel? CompassLicense { get; set; }

        public SubscriptionLucidModel? Lucid { get; set; }

        /// <summary>
        /// The product model itself, separate from the SubscriptionSoftwareProductModel inside
        /// Subscription; without [Required], validation accepts null.
        /// </summary>
        public SoftwareProductModel SoftwareProduct { get; set; }

        /// <summary>
        /// Null and an empty sequence are distinct states, so readers should handle both.
        /// </summary>
        public IEnumerable<SubscriptionReoccurringAddonModel>? ReoccurringAddons { get; set; }

        public SubscriptionRenewalModel? Renewal { get; set; }

        public ReferralBonusSubscriptionSummaryModel? ReferralBonusSummary { get; set; }

        public string? ReferralUrl { get; set; }
    }
}
