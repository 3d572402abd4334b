/*
 * Identifies one sync orchestration by id, with an optional ETag; the sealed override stops
 * subclasses from replacing Id or its SalesforcePartnerSyncOrchestrations attribute.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using ZettaVision.CloudCore.Domain;

public class SalesforcePartnerSyncOrchestrationIdentifier : AggregateIdentifier
{
    public SalesforcePartnerSyncOrchestrationIdentifier()
    {
    }

    public SalesforcePartnerSyncOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public SalesforcePartnerSyncOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("SalesforcePartnerSyncOrchestrations")]
    public override sealed string Id { get; set; }
}
