/*
 * Identifies a role sync orchestration by its Id, with an optional ETag; the parameterless
 * constructor leaves Id unset for later assignment.
 */
using ZettaVision.CloudCore.Domain;
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands;

public class RoleSyncOrchestrationIdentifier : AggregateIdentifier
{
    public RoleSyncOrchestrationIdentifier()
    {
    }

    public RoleSyncOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public RoleSyncOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("RoleSyncOrchestrations")]
    public sealed override string Id { get; set; } = null!;
}
