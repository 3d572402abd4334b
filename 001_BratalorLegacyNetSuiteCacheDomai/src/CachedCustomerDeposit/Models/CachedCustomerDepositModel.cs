/*
 * Wraps a CustomerDepositModel in the shared CachedAggregateModel base, the same way the other
 * cached aggregates are wrapped.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Models
{
    public class CachedCustomerDepositModel : CachedAggregateModel<CustomerDepositModel>, IAggregateModel
    {
    }
}
