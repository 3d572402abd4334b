/*
 * Request that sets a customer's whole metadata model; Metadata is [Required], so a null value
 * fails DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeMetadataRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public CustomerMetadataModel Metadata { get; set; }
}
