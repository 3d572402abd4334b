using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a RegistrationCommand can carry.
    /// </summary>
    public interface IRegistrationRequest : IAggregateRequest
    {
    }
}
