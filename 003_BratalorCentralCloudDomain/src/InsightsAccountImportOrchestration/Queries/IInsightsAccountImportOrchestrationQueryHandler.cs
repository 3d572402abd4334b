/*
 * Inherits the generic orchestration queries for this model type from IOrchestrationQueryHandler.
 * It adds one overload for a last-successful query that may return null.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Queries;

public interface IInsightsAccountImportOrchestrationQueryHandler : IOrchestrationQueryHandler<InsightsAccountImportOrchestrationModel>
{
	Task<InsightsAccountImportOrchestrationModel?> HandleAsync(InsightsAccountImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
