/*
 * Stored state of one credit card in an import. It holds the fields of the add-card request plus
 * fields that match the set-profile requests: the Chargify Stripe, USD and EUR payment profile
 * ids, the billing address and the Cybersource state.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models
{
    public class LegacyNetSuiteCustomerImportCreditCardModel
    {
        [Required]
        public string NetSuiteCustomerId { get; set; }

        public string NetSuiteCustomerPrimaryCurrency { get; set; }

        /// <summary>
        /// As an enum, this has its zero value when it is never set, so it is never empty.
        /// </summary>
        [Required]
        public SubsidiaryEnum NetSuiteCustomerSubsidiary { get; set; }

        [Required]
        public string NetSuiteCreditCardId { get; set; }

        [Required]
        public string CybersourceSubscriptionId { get; set; }

        public string CardType { get; set; }

        public string LastFour { get; set; }

        /// <summary>
        /// The expiration year and month are nullable, and no range is checked here.
        /// </summary>
        public int? ExpirationYear { get; set; }

        public int? ExpirationMonth { get; set; }

        public string ChargifyStripePaymentProfileId { get; set; }

        public string ChargifyCyberSourceUsdPaymentProfileId { get; set; }

        public string ChargifyCyberSourceEurPaymentProfileId { get; set; }

        public string BillingZip { get; set; }

        public string BillingState { get; set; }

        public string CybersourceState { get; set; }

        public string BillingCountry { get; set; }

        public string BillingCity { get; set; }

        public string BillingAddress2 { get; set; }

        public string BillingAddress { get; set; }
    }
}
