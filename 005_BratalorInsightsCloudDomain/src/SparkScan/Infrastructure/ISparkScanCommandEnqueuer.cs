/*
 * Accepts only the SparkScanVoiceProcessInfoRunRequest command, the same type whose
 * ISparkScanCommandHandler overload returns no model, and likewise completes with a plain Task.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure
{
	public interface ISparkScanCommandEnqueuer
	{
		Task EnqueueAsync(SparkScanCommand<SparkScanVoiceProcessInfoRunRequest>  command, CancellationToken cancellationToken = default);
    }
}
