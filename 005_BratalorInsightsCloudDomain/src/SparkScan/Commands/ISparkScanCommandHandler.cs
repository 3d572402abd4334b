/*
 * Declares the scan write operations as one overloaded HandleAsync per request type, so the
 * generic argument of SparkScanCommand alone picks the operation at compile time.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands
{
	public interface ISparkScanCommandHandler
	{
		Task<SparkScanModel> HandleAsync(SparkScanCommand<SparkScanCreateRequest> command, CancellationToken cancellationToken = default);

		/// <summary>
		/// Unlike its sibling overloads this one yields no model, so a caller sees only completion
		/// or a fault; ISparkScanCommandEnqueuer accepts this same command type.
		/// </summary>
		Task HandleAsync(SparkScanCommand<SparkScanVoiceProcessInfoRunRequest> command, CancellationToken cancellationToken = default);

		Task<SparkScanModel> HandleAsync(SparkScanCommand<SparkScanUploadVoiceRequest> command, CancellationToken cancellationToken = default);

		Task<SparkScanModel> HandleAsync(SparkScanCommand<SparkScanVoiceVerifiedRequest> command, CancellationToken cancellationToken = default);

		Task<SparkScanModel> HandleAsync(SparkScanCommand<SparkScanChangeClickTimestampsRequest> command, CancellationToken cancellationToken = default);
	}
}
