/*
 * Read side for cached currencies: the by-id query yields a single entry and the get-all query
 * yields a page of entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Infrastructure;

public interface ICachedCurrencyReader
{
    Task<CachedCurrencyModel> HandleAsync(CachedCurrencyGetByIdQuery query);

    Task<PagedResult<CachedCurrencyModel>> HandleAsync(CachedCurrencyGetAllQuery query);
}
