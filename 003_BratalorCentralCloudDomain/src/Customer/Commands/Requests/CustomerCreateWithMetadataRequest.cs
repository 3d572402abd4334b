/*
 * Creation request bundled with initial metadata. Both the Customer part and Metadata are
 * [Required], so neither may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerCreateWithMetadataRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public CustomerCreateRequest Customer { get; set; }
    [Required]
    public CustomerMetadataModel Metadata { get; set; }
}
