/*
 * Carries the converted exception that is applied to the import when processing fails; data
 * annotations mark Error as required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportErrorRequest : IRegistrationRequest
    {
        [Required]
        public ErrorModel Error { get; set; }
    }
}
