using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands;

/// <summary>
/// Identifies one System; the ETag is optional and inherited.
/// </summary>
public class SystemIdentifier : AggregateIdentifier
{
    public SystemIdentifier()
    {
    }

    public SystemIdentifier(string id)
    {
        Id = id;
    }

    public SystemIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("Systems")]
    public sealed override string Id { get; set; }
}
