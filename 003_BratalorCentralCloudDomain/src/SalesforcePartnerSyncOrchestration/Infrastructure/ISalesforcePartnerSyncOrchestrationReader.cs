using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored salesforce partner sync orchestration runs.
    /// </summary>
    public interface ISalesforcePartnerSyncOrchestrationReader : IOrchestrationSequentialReader<SalesforcePartnerSyncOrchestrationModel>
    {
    }
}
