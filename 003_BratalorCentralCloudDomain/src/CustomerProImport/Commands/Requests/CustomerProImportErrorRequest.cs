/*
 * Records a failed import. Error holds the exception after conversion and is marked required, so
 * it is expected to have a value.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests
{
    public class CustomerProImportErrorRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public ErrorModel Error { get; set; } = null!;
    }
}
