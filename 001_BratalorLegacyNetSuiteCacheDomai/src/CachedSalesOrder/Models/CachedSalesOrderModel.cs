/*
 * Specializes the cached-aggregate base for SalesOrderModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;

public class CachedSalesOrderModel : CachedAggregateModel<SalesOrderModel>, IAggregateModel
{
}
