/*
 * Names one monitor orchestration record by id. The three constructors cover empty, id-only and
 * id-plus-ETag, and the Identifier attribute ties the sealed Id override to the
 * LastOrchestrationMonitorOrchestrations collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;

/// <summary>
/// Identifies one LastOrchestrationMonitorOrchestration; the ETag is optional and inherited.
/// </summary>
public class LastOrchestrationMonitorOrchestrationIdentifier : AggregateIdentifier
{
    public LastOrchestrationMonitorOrchestrationIdentifier()
    {
    }

    public LastOrchestrationMonitorOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public LastOrchestrationMonitorOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("LastOrchestrationMonitorOrchestrations")]
    public sealed override string Id { get; set; }
}
