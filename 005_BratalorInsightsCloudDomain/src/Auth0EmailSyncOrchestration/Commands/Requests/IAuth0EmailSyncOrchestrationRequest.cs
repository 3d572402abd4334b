using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a Auth0EmailSyncOrchestrationCommand can carry.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationRequest : IAggregateRequest
    {
    }
}
