/*
 * Wraps an OpportunityModel in the shared CachedAggregateModel base, like the other cached
 * aggregate models.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Models
{
    public class CachedOpportunityModel : CachedAggregateModel<OpportunityModel>, IAggregateModel
    {
    }
}
