/*
 * Request that sets a customer's PrescriptionIssuedBy; it has no [Required] marker, so null is
 * accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangePrescriptionIssuedByRequest : ICustomerRequest, IAggregateRequest
{
    public string PrescriptionIssuedBy { get; set; }
}
