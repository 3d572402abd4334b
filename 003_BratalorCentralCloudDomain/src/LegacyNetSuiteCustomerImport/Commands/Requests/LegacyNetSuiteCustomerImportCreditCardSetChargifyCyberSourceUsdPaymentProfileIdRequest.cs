/*
 * Carries the Chargify CyberSource USD payment profile id to record on one credit card, plus a
 * billing state.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportCreditCardSetChargifyCyberSourceUsdPaymentProfileIdRequest : ILegacyNetSuiteCustomerImportRequest
    {
        [Required]
        public string ChargifyCyberSourceUsdPaymentProfileId { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can assign it.
        /// </summary>
        public string BillingState { get; internal set; }
    }
}
