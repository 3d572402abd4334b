/*
 * Identifies one account-metric aggregate by its id and, when used for concurrency checks, an
 * ETag; the id is tagged for the AccountMetrics store.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands
{
    public class AccountMetricIdentifier : AggregateIdentifier
    {
        public AccountMetricIdentifier()
        {
            
        }

        public AccountMetricIdentifier(string id)
        {
            Id = id;
        }

        public AccountMetricIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("AccountMetrics")]
        public sealed override string Id { get; set; }
    }
}
