/*
 * Wraps a ContactModel in the shared CachedAggregateModel base, the same way the other cached
 * aggregates are wrapped.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models
{
    public class CachedContactModel : CachedAggregateModel<ContactModel>, IAggregateModel
    {
    }
}
