/*
 * Addresses one export run by its id, with an optional ETag taken from the base identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands;

/// <summary>
/// Identifies one AppTranslationExportOrchestration; the ETag is optional and inherited.
/// </summary>
public class AppTranslationExportOrchestrationIdentifier : AggregateIdentifier
{
    public AppTranslationExportOrchestrationIdentifier()
    {
    }

    /// <summary>
    /// Leaves the ETag unset, for calls that need only the id.
    /// </summary>
    public AppTranslationExportOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public AppTranslationExportOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("AppTranslationExportOrchestrations")]
    public sealed override string Id { get; set; }
}
