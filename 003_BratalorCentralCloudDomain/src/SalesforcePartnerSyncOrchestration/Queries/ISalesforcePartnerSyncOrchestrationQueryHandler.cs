/*
 * Extends the generic orchestration query handler for partner sync orchestrations with one query
 * for the last successful orchestration's model.
 */
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Queries
{
    public interface ISalesforcePartnerSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<SalesforcePartnerSyncOrchestrationModel>
    {
        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
    }
}
