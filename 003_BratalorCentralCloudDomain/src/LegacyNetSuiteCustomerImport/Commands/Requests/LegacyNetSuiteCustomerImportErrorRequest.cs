/*
 * Payload that records an import failure; the required Error holds the error model to store.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportErrorRequest : Registration.Commands.Requests.IRegistrationRequest
    {
        [Required]
        public ErrorModel Error { get; set; }
    }
}
