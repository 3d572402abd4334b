/*
 * Request that replaces a customer's medical credentials model. The property has no [Required]
 * marker, so it may be null.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeMedicalCredentialsRequest : ICustomerRequest, IAggregateRequest
{
    public CustomerMetadataMedicalCredentialsModel MedicalCredentials { get; set; }
}
