using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a auth0 email sync orchestration command can carry.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationRequest : IOrchestrationRequest
    {
    }
}
