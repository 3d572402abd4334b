/*
 * Identifies one cached vendor bill by Id, with an optional ETag that only the two-argument
 * constructor sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Commands;

public class CachedVendorBillIdentifier : AggregateIdentifier
{
    public CachedVendorBillIdentifier()
    {
    }

    public CachedVendorBillIdentifier(string id)
    {
        Id = id;
    }

    public CachedVendorBillIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no subclass can override it again.
    /// </summary>
    [Identifier("CachedVendorBills")]
    public sealed override string Id { get; set; }
}
