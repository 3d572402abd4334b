/*
 * Names one subscription by Id and, unlike the other get-all queries, has no identifier tag or
 * paging.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;

public class CachedSubscriptionItemGetAllQuery
{
    public string SubscriptionId { get; set; }
}
