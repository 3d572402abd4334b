/*
 * Carries the Chargify subscription id to set on one subscription; the id is required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportSubscriptionSetChargifySubscriptionIdRequest
    {
        [Required]
        public string ChargifySubscriptionId { get; set; }
    }
}
