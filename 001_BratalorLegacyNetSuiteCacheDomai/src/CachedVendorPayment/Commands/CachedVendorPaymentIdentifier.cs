/*
 * Identifies one cached vendor payment by Id, with an optional ETag that only the two-argument
 * constructor sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Commands;

public class CachedVendorPaymentIdentifier : AggregateIdentifier
{
    public CachedVendorPaymentIdentifier()
    {
    }

    public CachedVendorPaymentIdentifier(string id)
    {
        Id = id;
    }

    public CachedVendorPaymentIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no subclass can override it again.
    /// </summary>
    [Identifier("CachedVendorPayments")]
    public sealed override string Id { get; set; }
}
