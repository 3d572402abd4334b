/*
 * Read side for cached contacts, with one overload per query type: by id for a single entry,
 * get-all for a page.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Infrastructure;

public interface ICachedContactReader
{
    Task<CachedContactModel> HandleAsync(CachedContactGetByIdQuery query);

    Task<PagedResult<CachedContactModel>> HandleAsync(CachedContactGetAllQuery query);
}
