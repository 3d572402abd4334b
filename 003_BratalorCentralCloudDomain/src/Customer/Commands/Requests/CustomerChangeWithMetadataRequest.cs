/*
 * Combines a full customer change with a metadata replacement in one request. Both parts are
 * [Required] and must be non-null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeWithMetadataRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public CustomerChangeRequest Customer { get; set; }
    [Required]
    public CustomerMetadataModel Metadata { get; set; }
}
