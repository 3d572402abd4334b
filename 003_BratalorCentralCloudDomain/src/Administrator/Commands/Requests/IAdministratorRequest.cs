using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a administrator command can carry.
    /// </summary>
    public interface IAdministratorRequest : IAggregateRequest
    {
    }
}
