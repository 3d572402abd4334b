/*
 * Empty marker request that the run handler applies before conversion; uploads enqueue it.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanVoiceProcessInfoRunRequest : ISparkScanRequest,IAggregateRequest
    { }
}
