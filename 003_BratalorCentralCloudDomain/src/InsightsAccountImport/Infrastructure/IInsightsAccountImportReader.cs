/*
 * Storage-facing read contract for insights account import records. A by-id query returns a model
 * or null, and a get-all query returns a PagedResult.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure;

public interface IInsightsAccountImportReader
{
	Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<InsightsAccountImportModel>> HandleAsync(InsightsAccountImportGetAllQuery query, CancellationToken cancellationToken = default);
}
