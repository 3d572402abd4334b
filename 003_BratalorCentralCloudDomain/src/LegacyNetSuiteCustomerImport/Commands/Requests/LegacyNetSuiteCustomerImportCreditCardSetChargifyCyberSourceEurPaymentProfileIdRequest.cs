/*
 * Carries the Chargify CyberSource EUR payment profile id to record on one credit card; it is a
 * required field.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportCreditCardSetChargifyCyberSourceEurPaymentProfileIdRequest : ILegacyNetSuiteCustomerImportRequest
    {
        [Required]
        public string ChargifyCyberSourceEurPaymentProfileId { get; set; }
    }
}
