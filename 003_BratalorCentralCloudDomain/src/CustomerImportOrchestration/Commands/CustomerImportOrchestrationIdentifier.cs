/*
 * Identifies one import orchestration by Id and optional ETag. Constructors cover an empty
 * identifier, an id alone, or an id and ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;

public class CustomerImportOrchestrationIdentifier : AggregateIdentifier
{
    public CustomerImportOrchestrationIdentifier() { }

    public CustomerImportOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public CustomerImportOrchestrationIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("CustomerImportOrchestrations")]
    public sealed override string Id { get; set; }
}
