/*
 * Request that sets a customer's LucidAccountId; it has no [Required] marker, so null is accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeLucidAccountIdRequest : ICustomerRequest, IAggregateRequest
{
    public string LucidAccountId { get; set; }
}
