/*
 * Carries the single Id used to look up one cached sales order.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Queries;

public class CachedSalesOrderGetByIdQuery
{
    [Identifier("CachedSalesOrders")]
    public string Id { get; set; }
}
