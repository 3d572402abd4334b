/*
 * Read side for cached sales orders: the by-id overload returns one entry, the get-all overload a
 * paged set of entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Infrastructure;

public interface ICachedSalesOrderReader
{
    Task<CachedSalesOrderModel> HandleAsync(CachedSalesOrderGetByIdQuery query);

    Task<PagedResult<CachedSalesOrderModel>> HandleAsync(CachedSalesOrderGetAllQuery query);
}
