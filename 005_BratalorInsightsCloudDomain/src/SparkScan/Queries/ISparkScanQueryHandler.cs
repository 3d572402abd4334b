/*
 * Query contract for scans, overloaded on query type. Three overloads match ISparkScanReader
 * exactly; the other two return the active scan as a model and a voice image as a byte array, the
 * same type ISparkScanVoiceImageGenerator produces.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
	public interface ISparkScanQueryHandler
	{
		Task<SparkScanModel> HandleAsync(SparkScanGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<SparkScanModel>> HandleAsync(SparkScanGetAllQuery query, CancellationToken cancellationToken = default);

		Task<string> HandleAsync(SparkScanGetNextIdQuery query, CancellationToken cancellationToken = default);

		Task<SparkScanModel> HandleAsync(SparkScanGetActiveQuery query, CancellationToken cancellationToken = default);

		Task<byte[]> HandleAsync(SparkScanGetVoiceImageQuery query, CancellationToken cancellationToken = default);
	}
}
