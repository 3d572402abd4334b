/*
 * Read side for cached partners, returning a single entry for a by-id query or a paged result
 * otherwise.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Infrastructure;

public interface ICachedPartnerReader
{
    Task<CachedPartnerModel> HandleAsync(CachedPartnerGetByIdQuery query);

    Task<PagedResult<CachedPartnerModel>> HandleAsync(CachedPartnerGetAllQuery query);
}
