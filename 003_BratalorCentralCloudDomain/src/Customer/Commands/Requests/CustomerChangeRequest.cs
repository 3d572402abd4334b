/*
 * Request that changes a customer's core details: a required Name and Email, an optional UserId,
 * phone, company and shipping address, and flags to skip address and phone validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeRequest : ICustomerRequest, IAggregateRequest
{
    /// <summary>
    /// Sets both skip flags to false, the same as bool's default, so they stay off unless a caller
    /// sets them.
    /// </summary>
    public CustomerChangeRequest()
    {
        SkipAddressValidation = false;
        SkipPhoneValidation = false;
    }

    [Required]
    public PersonNameSummaryModel Name { get; set; }
    [Required]
    public string Email { get; set; }
    public string UserId { get; set; }    
    public string Phone { get; set; }
    public string Company { get; set; }
    public StreetAddressModel ShippingAddress { get; set; }
    public bool SkipAddressValidation { get; set; }
    public bool SkipPhoneValidation { get; set; }
}
