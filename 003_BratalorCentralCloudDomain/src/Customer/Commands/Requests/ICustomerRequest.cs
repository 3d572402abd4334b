using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer command can carry.
    /// </summary>
    public interface ICustomerRequest : IAggregateRequest
    {
    }
}
