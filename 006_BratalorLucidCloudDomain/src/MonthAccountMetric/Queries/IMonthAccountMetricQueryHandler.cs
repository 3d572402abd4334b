using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de MonthAccountMetric.
/// </summary>
public interface IMonthAccountMetricQueryHandler
{
	/// <summary>
	/// Same signatures as the metric reader.
	/// </summary>
	Task<PagedResult<MonthAccountMetricModel>> HandleAsync(MonthAccountMetricGetAllQuery query, CancellationToken cancellationToken = default);

	Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricGetByIdQuery query, CancellationToken cancellationToken = default);
}
