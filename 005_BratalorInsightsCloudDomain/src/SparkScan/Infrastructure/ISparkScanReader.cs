/*
 * Infrastructure-level read contract for scans, overloaded on query type: one SparkScanModel by
 * id, a PagedResult page of models, or the next id as a string. ISparkScanQueryHandler repeats
 * these three signatures and adds two more.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure
{
	public interface ISparkScanReader
	{
		Task<SparkScanModel> HandleAsync(SparkScanGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<SparkScanModel>> HandleAsync(SparkScanGetAllQuery query, CancellationToken cancellationToken = default);

		Task<string> HandleAsync(SparkScanGetNextIdQuery query, CancellationToken cancellationToken = default);
	}
}
