/*
 * Read side for cached opportunities: a by-id query gives back one entry, and a get-all query
 * gives back a page of entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Infrastructure;

public interface ICachedOpportunityReader
{
    Task<CachedOpportunityModel> HandleAsync(CachedOpportunityGetByIdQuery query);

    Task<PagedResult<CachedOpportunityModel>> HandleAsync(CachedOpportunityGetAllQuery query);
}
