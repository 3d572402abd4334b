/*
 * Identifies one emotional indication for commands through any of three constructors; the ETag
 * stays unset unless the two-argument form supplies it.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands;

/// <summary>
/// Identifies one EmotionalIndication; the ETag is optional and inherited.
/// </summary>
public class EmotionalIndicationIdentifier : AggregateIdentifier
{
    public EmotionalIndicationIdentifier()
    {
    }

    public EmotionalIndicationIdentifier(string id)
    {
        Id = id;
    }

    public EmotionalIndicationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no derived type can override this tagged Id.
    /// </summary>
    [Identifier("EmotionalIndications")]
    public sealed override string Id { get; set; }
}
