/*
 * Payload that sets the Chargify customer id on an import; the id is required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportSetChargifyCustomerIdRequest : Registration.Commands.Requests.IRegistrationRequest
    {
        [Required]
        public string ChargifyCustomerId { get; set; }
    }
}
