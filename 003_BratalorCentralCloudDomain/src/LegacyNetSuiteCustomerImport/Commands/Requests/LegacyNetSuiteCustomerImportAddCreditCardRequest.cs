/*
 * Request payload for one credit card to add to an import. It is keyed by the customer id, the
 * card id and the Cybersource subscription id, plus the customer's subsidiary; card type, last
 * four and primary currency are optional.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportAddCreditCardRequest : ILegacyNetSuiteCustomerImportRequest
    {
        [Required]
        public string NetSuiteCustomerId { get; set; }

        public string NetSuiteCustomerPrimaryCurrency { get; set; }

        [Required]
        public SubsidiaryEnum NetSuiteCustomerSubsidiary { get; set; }

        [Required]
        public string NetSuiteCreditCardId { get; set; }

        [Required]
        public string CybersourceSubscriptionId { get; set; }

        public string CardType { get; set; }

        public string LastFour { get; set; }

        /// <summary>
        /// The expiration year and month are nullable, so absent values stay null rather than zero.
        /// </summary>
        public int? ExpirationYear { get; set; }

        public int? ExpirationMonth { get; set; }
    }
}
