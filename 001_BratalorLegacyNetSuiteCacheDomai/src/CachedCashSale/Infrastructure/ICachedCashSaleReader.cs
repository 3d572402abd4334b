/*
 * Read side for cached cash sales: fetch one entry with a by-id query, or a paged result with a
 * filtering query.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Infrastructure;

public interface ICachedCashSaleReader
{
    Task<CachedCashSaleModel> HandleAsync(CachedCashSaleGetByIdQuery query);

    Task<PagedResult<CachedCashSaleModel>> HandleAsync(CachedCashSaleGetAllQuery query);
}
