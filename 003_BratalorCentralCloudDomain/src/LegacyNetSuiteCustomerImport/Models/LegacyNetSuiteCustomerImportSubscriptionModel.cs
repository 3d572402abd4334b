/*
 * Stored state of one imported subscription. It has the same five required fields as the
 * add-subscription request: the customer and subscription ids, both currencies and the Chargify
 * subscription id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models
{
    public class LegacyNetSuiteCustomerImportSubscriptionModel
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
