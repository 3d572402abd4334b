/*
 * Identifies an account-metric orchestration aggregate by Id and an optional ETag. Unlike
 * AccountMetricIdentifier, its Identifier tag comes from the
 * ApplicationCoreIdentifiers.AccountMetricOrchestration constant rather than from a string
 * literal.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands
{
    public class AccountMetricOrchestrationIdentifier : AggregateIdentifier
    {
        public AccountMetricOrchestrationIdentifier()
        {
        }

        public AccountMetricOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public AccountMetricOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier(ApplicationCoreIdentifiers.AccountMetricOrchestration)]
        public sealed override string Id { get; set; }
    }
}
