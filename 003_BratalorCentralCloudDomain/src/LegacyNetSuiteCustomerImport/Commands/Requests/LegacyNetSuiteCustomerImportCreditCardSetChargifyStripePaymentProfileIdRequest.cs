/*
 * Carries the Chargify Stripe payment profile id for one credit card. The billing address fields
 * and CybersourceState are optional and match the same-named fields on the credit card model.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportCreditCardSetChargifyStripePaymentProfileIdRequest
    {
        [Required]
        public string ChargifyStripePaymentProfileId { get; set; }
        public string BillingZip { get; set; }
        public string BillingState { get; set; }
        public string BillingCountry { get; set; }
        public string BillingCity { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingAddress { get; set; }
        public string CybersourceState { get; set; }
    }
}
