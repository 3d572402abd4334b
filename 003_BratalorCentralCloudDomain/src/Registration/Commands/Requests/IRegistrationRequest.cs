using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a registration command can carry.
    /// </summary>
    public interface IRegistrationRequest : IAggregateRequest
    {
    }
}
