/*
 * Infrastructure reader for monthly account metrics, accepting the same get-by-id and get-all
 * query types as the MonthAccountMetric query handler; get-by-id yields one model and get-all a
 * PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Infrastructure;

/// <summary>
/// Define una interface para el lector de MonthAccountMetric.
/// </summary>
public interface IMonthAccountMetricReader
{
	Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<MonthAccountMetricModel>> HandleAsync(MonthAccountMetricGetAllQuery query, CancellationToken cancellationToken = default);
}
