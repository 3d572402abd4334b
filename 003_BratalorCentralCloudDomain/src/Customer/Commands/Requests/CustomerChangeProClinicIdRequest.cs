/*
 * Request that sets a customer's ProClinicId; it has no [Required] marker, so null is accepted.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeProClinicIdRequest : ICustomerRequest, IAggregateRequest
{
    public string ProClinicId { get; set; }
}
