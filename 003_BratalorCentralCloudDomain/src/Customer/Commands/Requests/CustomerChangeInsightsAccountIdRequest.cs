/*
 * Request that sets a customer's InsightsAccountId; it has no [Required] marker, so null is
 * accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeInsightsAccountIdRequest : ICustomerRequest, IAggregateRequest
{
    public string InsightsAccountId { get; set; }
}
