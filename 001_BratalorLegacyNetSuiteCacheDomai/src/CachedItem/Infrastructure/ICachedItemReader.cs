/*
 * Read side for cached items: one overload looks up a single entry by id, the other returns a
 * page.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Infrastructure;

public interface ICachedItemReader
{
    Task<CachedItemModel> HandleAsync(CachedItemGetByIdQuery query);

    Task<PagedResult<CachedItemModel>> HandleAsync(CachedItemGetAllQuery query);
}
