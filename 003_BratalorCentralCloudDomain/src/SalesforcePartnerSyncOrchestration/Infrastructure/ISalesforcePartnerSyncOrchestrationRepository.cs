using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates salesforce partner sync orchestration runs.
    /// </summary>
    public interface ISalesforcePartnerSyncOrchestrationRepository : IOrchestrationRepository<SalesforcePartnerSyncOrchestrationIdentifier, SalesforcePartnerSyncOrchestrationModel>
    {
    }
}
