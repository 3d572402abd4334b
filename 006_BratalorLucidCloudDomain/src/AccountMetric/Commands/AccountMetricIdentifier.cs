/*
 * Identifies an account-metric aggregate by Id and an optional ETag. The Id carries the same
 * "AccountMetrics" Identifier tag that both account-metric queries use.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands
{
    public class AccountMetricIdentifier : AggregateIdentifier {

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
