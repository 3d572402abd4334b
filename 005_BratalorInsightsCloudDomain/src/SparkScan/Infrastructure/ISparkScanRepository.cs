using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure
{
    /// <summary>
    /// Loads and saves SparkScan aggregates.
    /// </summary>
    public interface ISparkScanRepository : IAggregateRepository<SparkScanIdentifier, SparkScanAggregate, SparkScanModel>
    {
    }
}
