/*
 * Targets one credit card by customer id and wraps the card-level Stripe profile request, which is
 * not marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportSetChargifyStripePaymentProfileIdRequest : ILegacyNetSuiteCustomerImportRequest
    {
        [Required]
        public string NetSuiteCustomerId { get; set; }

        public LegacyNetSuiteCustomerImportCreditCardSetChargifyStripePaymentProfileIdRequest Request { get; set; }
    }
}
