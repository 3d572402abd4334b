/*
 * Request that sets a customer's SalesforcePartnerId; it has no [Required] marker, so null is
 * accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeSalesforcePartnerIdRequest : ICustomerRequest, IAggregateRequest
{
    public string SalesforcePartnerId { get; set; }
}
