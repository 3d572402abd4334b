/*
 * A customer request with no fields, so it sends no data of its own.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerAddUserIdIfNeededRequest : ICustomerRequest, IAggregateRequest
{
}
