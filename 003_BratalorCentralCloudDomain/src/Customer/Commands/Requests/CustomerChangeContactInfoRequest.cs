/*
 * Request that replaces a customer's contact details. Only Name and Email are [Required], so
 * Phone, Company and ShippingAddress may be null. Unlike CustomerChangeRequest, it has no UserId
 * or skip-validation flags.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeContactInfoRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public PersonNameSummaryModel Name { get;set; }
    [Required]
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Company { get; set; }
    public StreetAddressModel ShippingAddress { get; set; }
}
