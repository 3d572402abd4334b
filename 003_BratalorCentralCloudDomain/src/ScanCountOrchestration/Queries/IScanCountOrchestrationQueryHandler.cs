/*
 * Extends the generic orchestration query handler for scan count orchestrations with a query for
 * the last successful orchestration's model.
 */
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Queries
{
    public interface IScanCountOrchestrationQueryHandler : IOrchestrationQueryHandler<ScanCountOrchestrationModel>
    {
        Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
    }
}
