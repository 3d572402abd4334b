/*
 * Request that sets a customer's CompassAccountId; it has no [Required] marker, so null is
 * accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeCompassAccountIdRequest : ICustomerRequest, IAggregateRequest
{
    public string CompassAccountId { get; set; }
}
