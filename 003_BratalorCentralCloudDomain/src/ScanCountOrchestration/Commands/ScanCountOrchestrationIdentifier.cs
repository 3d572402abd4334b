/*
 * Identifies one scan count orchestration by id, with an optional ETag; the sealed override keeps
 * the ScanCountOrchestrations attribute on Id for any subclass.
 */
namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;
using ZettaVision.CloudCore.Domain;

public class ScanCountOrchestrationIdentifier : AggregateIdentifier
{
    public ScanCountOrchestrationIdentifier()
    {
    }

    public ScanCountOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public ScanCountOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("ScanCountOrchestrations")]
    public override sealed string Id { get; set; }
}
