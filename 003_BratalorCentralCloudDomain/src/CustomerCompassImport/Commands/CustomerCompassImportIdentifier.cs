/*
 * Identifies one customer Compass import by Id and optional ETag. Constructors cover an empty
 * identifier, an id alone, or an id with the ETag that rerun requires.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;

public class CustomerCompassImportIdentifier : AggregateIdentifier
{
    public CustomerCompassImportIdentifier() { }

    public CustomerCompassImportIdentifier(string id)
    {
        Id = id;
    }

    public CustomerCompassImportIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("CustomerCompassImports")]
    public sealed override string Id { get; set; }
}
