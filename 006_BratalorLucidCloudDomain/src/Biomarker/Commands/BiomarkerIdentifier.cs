using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;

/// <summary>
/// Identifies one Biomarker; the ETag is optional and inherited.
/// </summary>
public class BiomarkerIdentifier : AggregateIdentifier
{
    public BiomarkerIdentifier()
    {
    }

    public BiomarkerIdentifier(string id)
    {
        Id = id;
    }

    public BiomarkerIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("Biomarkers")]
    public sealed override string Id { get; set; }
}
