/*
 * Looks up one account metric by Id, with the same tag as the identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries
{
    public class AccountMetricGetByIdQuery
    {
        [Identifier("AccountMetrics")]
        public string Id { get; set; }
    }
}
