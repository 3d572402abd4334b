using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands;

/// <summary>
/// Identifies one Indication; the ETag is optional and inherited.
/// </summary>
public class IndicationIdentifier : AggregateIdentifier
{
    public IndicationIdentifier()
    {
    }

    public IndicationIdentifier(string id)
    {
        Id = id;
    }

    public IndicationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("Indications")]
    public sealed override string Id { get; set; }
}
