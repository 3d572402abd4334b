using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountSetupOrchestrationCommand can carry.
    /// </summary>
    public interface IAccountSetupOrchestrationRequest : IAggregateRequest
    {
    }
}
