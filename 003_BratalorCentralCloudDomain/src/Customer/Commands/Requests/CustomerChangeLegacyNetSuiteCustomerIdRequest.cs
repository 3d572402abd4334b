/*
 * Request that sets a customer's LegacyNetSuiteCustomerId; it has no [Required] marker, so null is
 * accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeLegacyNetSuiteCustomerIdRequest : ICustomerRequest, IAggregateRequest
{
    public string LegacyNetSuiteCustomerId { get; set; }
}
