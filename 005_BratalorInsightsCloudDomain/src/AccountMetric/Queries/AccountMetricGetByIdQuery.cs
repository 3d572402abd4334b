/*
 * Looks up a single account metric by its id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Queries
{
    public class AccountMetricGetByIdQuery
    {
        [Identifier("AccountMetrics")]
        public string Id { get; set; }
    }
}
