/*
 * Builds the currency list from the Chargify site settings: the primary currency comes first with
 * Default set, followed by each non-primary currency. The cached query wraps the uncached handler
 * in ICache under the fixed key "currencies", with an absolute expiry one hour ahead. Currency
 * changes on the site therefore appear only after that entry lapses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Currency.Models;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Chargify.Domain.Site;
using Bratalor.Chargify.Domain.Site.Queries;

namespace Bratalor.Central.Cloud.Domain.Currency.Queries;

public class CurrencyQueryHandler : ICurrencyQueryHandler
{
    private readonly ISiteWebClient siteWebClient;
    private readonly ICache cache;

    public CurrencyQueryHandler(ISiteWebClient siteWebClient, ICache cache)
    {
        this.siteWebClient = siteWebClient;
        this.cache = cache;
    }

    public async Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var site = await siteWebClient.HandleAsync(new SiteGetQuery(), cancellationToken).ConfigureAwait(false);

        var currencies = new List<CurrencyModel>();
        
        // An empty primary currency leaves the list without any default, which
        // CurrencyValidator.Normalize later reports as not found for empty input.
        if (!string.IsNullOrEmpty(site.Currency))
        {
            currencies.Add(new CurrencyModel
            {
                Id = site.Currency,
                Default = true
            });
        }

        // Non-primary currencies are added in site order, without removing duplicates or changing
        // case.
        if (site.NonPrimaryCurrencies is not null && site.NonPrimaryCurrencies.Any() )
        {
            currencies.AddRange(site.NonPrimaryCurrencies.Select(c =>
                new CurrencyModel
                {
                    Id = c,
                    Default = false
                }));
        }
        
        return currencies;
    }

    public async Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        return await cache.GetOrAddAsync("currencies",
            () => HandleAsync(new CurrencyGetAllQuery(), cancellationToken),
            DateTimeOffset.UtcNow.AddHours(1)).ConfigureAwait(false);
    }
}
