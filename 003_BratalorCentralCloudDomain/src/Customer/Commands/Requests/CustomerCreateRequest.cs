/*
 * Request that creates a customer. Only Name is [Required], so Email, UserId, Phone,
 * ShippingAddress and Company may all be null. This differs from the change requests, where Email
 * is required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerCreateRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public PersonNameSummaryModel Name { get; set; }
    public string Email { get; set; }
    public string UserId { get; set; }
    public string Phone { get; set; }
    public StreetAddressModel ShippingAddress { get; set; }
    public string Company { get; set; }
}
