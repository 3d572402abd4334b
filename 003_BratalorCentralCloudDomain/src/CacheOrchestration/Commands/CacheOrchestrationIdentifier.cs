/*
 * Identifies a cache orchestration by id and an optional ETag; the attribute on Id ties it to the
 * CacheOrchestrations collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;

public class CacheOrchestrationIdentifier : AggregateIdentifier
{
    [Identifier("CacheOrchestrations")]
    public sealed override string? Id { get; set; }

    public CacheOrchestrationIdentifier()
    {
    }

    public CacheOrchestrationIdentifier(string id)
    {
        Id = id;
    }
    
    public CacheOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }
}
