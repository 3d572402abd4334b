/*
 * Request that sets a customer's UserId; [Required] makes a null or empty UserId fail validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeUserIdRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public string UserId { get; set; }
}
