/*
 * Identifies one cached sales order by Id, with an optional ETag that only the two-argument
 * constructor sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Commands;

public class CachedSalesOrderIdentifier : AggregateIdentifier
{
    public CachedSalesOrderIdentifier()
    {
    }

    public CachedSalesOrderIdentifier(string id)
    {
        Id = id;
    }

    public CachedSalesOrderIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no subclass can override the tagged Id again.
    /// </summary>
    [Identifier("CachedSalesOrders")]
    public sealed override string Id { get; set; }
}
