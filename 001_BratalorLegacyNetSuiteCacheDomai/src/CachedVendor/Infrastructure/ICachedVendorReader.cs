/*
 * Read side for cached vendors: the by-id query returns one entry and the get-all query returns a
 * page.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Infrastructure;

public interface ICachedVendorReader
{
    Task<CachedVendorModel> HandleAsync(CachedVendorGetByIdQuery query);

    Task<PagedResult<CachedVendorModel>> HandleAsync(CachedVendorGetAllQuery query);
}
