/*
 * Request that sets a customer's NetSuiteCustomerId; it has no [Required] marker, so null is
 * accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeNetSuiteCustomerIdRequest : ICustomerRequest, IAggregateRequest
{
    public string NetSuiteCustomerId { get; set; }
}
