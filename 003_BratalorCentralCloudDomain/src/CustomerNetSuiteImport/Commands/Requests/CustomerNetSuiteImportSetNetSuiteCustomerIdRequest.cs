/*
 * Carries the NetSuite customer id for a running import; the aggregate re-checks it with
 * RequiredStringValidator and accepts it only while the status is Running.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportSetNetSuiteCustomerIdRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string NetSuiteCustomerId { get; set; }
    }
}
