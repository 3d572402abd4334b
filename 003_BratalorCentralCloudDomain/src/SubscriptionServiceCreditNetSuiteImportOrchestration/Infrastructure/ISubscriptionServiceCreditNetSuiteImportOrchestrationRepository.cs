using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates subscription service credit net suite import orchestration runs.
    /// </summary>
    public interface ISubscriptionServiceCreditNetSuiteImportOrchestrationRepository : IOrchestrationRepository<SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier, SubscriptionServiceCreditNetSuiteImportOrchestrationModel>
    {
    }
}
