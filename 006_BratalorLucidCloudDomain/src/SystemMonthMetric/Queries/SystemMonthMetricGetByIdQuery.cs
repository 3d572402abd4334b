/*
 * Looks up one month-metric record by Id, which the query handler validates before reading.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries
{
    public class SystemMonthMetricGetByIdQuery
    {
        [Identifier("SystemMonthMetrics")]
        public string Id { get; set; }
    }
}
