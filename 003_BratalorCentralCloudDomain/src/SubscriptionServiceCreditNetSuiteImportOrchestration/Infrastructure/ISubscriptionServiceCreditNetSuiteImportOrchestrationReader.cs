using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored subscription service credit net suite import orchestration runs.
    /// </summary>
    public interface ISubscriptionServiceCreditNetSuiteImportOrchestrationReader : IOrchestrationSequentialReader<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>
    {
    }
}
