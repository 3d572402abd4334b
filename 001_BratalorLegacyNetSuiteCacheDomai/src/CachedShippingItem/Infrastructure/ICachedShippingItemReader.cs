/*
 * Read side for cached shipping items: one overload fetches a single entry by id, the other a page
 * of filtered entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Infrastructure;

public interface ICachedShippingItemReader
{
    Task<CachedShippingItemModel> HandleAsync(CachedShippingItemGetByIdQuery query);

    Task<PagedResult<CachedShippingItemModel>> HandleAsync(CachedShippingItemGetAllQuery query);
}
