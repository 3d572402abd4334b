/*
 * Names one sync run for the orchestration repository by Id and, when given, ETag; the
 * parameterless constructor leaves both unset so they can be filled later.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands;

/// <summary>
/// Identifies one EnglishTextSyncOrchestration; the ETag is optional and inherited.
/// </summary>
public class EnglishTextSyncOrchestrationIdentifier : AggregateIdentifier
{
    public EnglishTextSyncOrchestrationIdentifier()
    {
    }

    public EnglishTextSyncOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public EnglishTextSyncOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("EnglishTextSyncOrchestrations")]
    public sealed override string Id { get; set; }
}
