/*
 * Read side for cached subscriptions, with a by-id overload for a single entry and a get-all
 * overload returning a page of entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Infrastructure;

public interface ICachedSubscriptionReader
{
    Task<CachedSubscriptionModel> HandleAsync(CachedSubscriptionGetByIdQuery query);

    Task<PagedResult<CachedSubscriptionModel>> HandleAsync(CachedSubscriptionGetAllQuery query);
}
