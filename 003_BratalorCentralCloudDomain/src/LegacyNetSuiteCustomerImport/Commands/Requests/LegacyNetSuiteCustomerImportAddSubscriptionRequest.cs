/*
 * Payload that adds one subscription to an import. It links a customer's NetSuite subscription id
 * and currency to a billing currency and a Chargify subscription id, and every field is marked
 * required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportAddSubscriptionRequest : ILegacyNetSuiteCustomerImportRequest
    {
        [Required]
        public string NetSuiteCustomerId { get; set; }

        [Required]
        public string NetSuiteSubscriptionId { get; set; }

        [Required]
        public string NetSuiteSubscriptionCurrency { get; set; }

        [Required]
        public string Currency { get; set; }

        [Required]
        public string ChargifySubscriptionId { get; set; }
    }
}
