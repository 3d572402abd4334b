/*
 * Names one month account metric by its MonthId together with the record's own Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries
{
    public class MonthAccountMetricGetByIdQuery
    {
        [Identifier("MonthIds")]
        public string MonthId { get; set; }

        [Identifier("MonthAccountMetrics")]
        public string Id { get; set; }
    }
}
