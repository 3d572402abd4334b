using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a salesforce partner sync orchestration command can carry.
    /// </summary>
    public interface ISalesforcePartnerSyncOrchestrationRequest : IOrchestrationRequest
    {
    }
}
