// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

/// <summary>
/// Names the collection that an identifier property (or a query class) addresses: `[Identifier("Accounts")]`
/// on AccountId and `[Identifier("Scans")]` on Id build the path `Accounts/1/Scans/2`.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class IdentifierAttribute : Attribute
{
    public IdentifierAttribute(string collectionName)
    {
        CollectionName = collectionName;
    }

    // Some callers name the argument `Collection:`; a second signature lets both compile.
    public IdentifierAttribute(string Collection, bool _ = false)
    {
        CollectionName = Collection;
    }

    public string CollectionName { get; }
}
