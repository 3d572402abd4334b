using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription service credit net suite import orchestration command can carry.
    /// </summary>
    public interface ISubscriptionServiceCreditNetSuiteImportOrchestrationRequest : IOrchestrationRequest
    {
    }
}
