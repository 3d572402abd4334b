/*
 * Byte-array storage for a voice wave keyed by SparkScanIdentifier, with insert, delete and get,
 * each taking an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure
{
	public interface ISparkScanVoiceWaveRepository
	{
		Task InsertAsync(SparkScanIdentifier identifier, byte[] bytes, CancellationToken cancellationToken = default);

		Task DeleteIfExistsAsync(SparkScanIdentifier identifier, CancellationToken cancellationToken = default);

		Task<byte[]> GetAsync(SparkScanIdentifier identifier, CancellationToken cancellationToken = default);
	}
}
