/*
 * Holds a subscription's descriptive metadata: nested software, agreement, finance and referral
 * models plus demo, termination, location and shipping fields. DataAnnotations validation rejects
 * a missing Software, and nullable annotations mark what may be absent.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionMetadataModel
    {
        #region Properties
        [Required]
        public SubscriptionMetadataSoftwareModel Software { get; set; }

        public SubscriptionMetadataAgreementModel? Agreement { get; set; }

        [Required]
        public bool IsDemo { get; set; }

        /// <summary>
        /// Kept apart from IsDemo; nothing here requires a date when IsDemo is true.
        /// </summary>
        public DateTime? DemoExpirationDate { get; set; }

        [Required]
        public bool Terminated { get; set; }

        public string? LegacyNSSubscriptionInternalId { get; set; }

        public string? Location { get; set; }

        public string? ShippingAddressee { get; set; }

        public string? ShippingPhone { get; set; }

        public string? ShippingStatus { get; set; }

        public string? HandCradleSerialNumber { get; set; }

        /// <summary>
        /// Finance and Referral lack [Required], so validation accepts them as null despite their
        /// non-nullable declarations.
        /// </summary>
        public SubscriptionMetadataFinanceModel Finance { get; set; }

        public SubscriptionMetadataReferralModel Referral { get; set; }
        #endregion
    }
}
