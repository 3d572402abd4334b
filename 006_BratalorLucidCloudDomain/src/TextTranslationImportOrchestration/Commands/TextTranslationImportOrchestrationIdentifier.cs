/*
 * Addresses one TextTranslationImportOrchestration aggregate by its Id, and optionally an ETag,
 * which are set through one of the three constructors.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands;

/// <summary>
/// Identifies one TextTranslationImportOrchestration; the ETag is optional and inherited.
/// </summary>
public class TextTranslationImportOrchestrationIdentifier : AggregateIdentifier
{
    public TextTranslationImportOrchestrationIdentifier()
    {
    }

    public TextTranslationImportOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public TextTranslationImportOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so derived types keep this Id together with its TextTranslationImportOrchestrations
    /// identifier attribute.
    /// </summary>
    [Identifier("TextTranslationImportOrchestrations")]
    public sealed override string Id { get; set; }
}
