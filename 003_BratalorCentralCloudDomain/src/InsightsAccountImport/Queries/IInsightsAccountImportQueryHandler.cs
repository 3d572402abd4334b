/*
 * Caller-facing insights account import lookups. A by-id query returns a nullable model, and a
 * get-all query returns a PagedResult, matching the import reader's signatures.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;

public interface IInsightsAccountImportQueryHandler
{
	Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<InsightsAccountImportModel>> HandleAsync(InsightsAccountImportGetAllQuery query, CancellationToken cancellationToken = default);
}
