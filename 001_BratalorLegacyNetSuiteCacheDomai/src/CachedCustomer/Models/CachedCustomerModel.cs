/*
 * Wraps a CustomerModel in the shared CachedAggregateModel base, like the other cached aggregate
 * models.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
    public class CachedCustomerModel : CachedAggregateModel<CustomerModel>, IAggregateModel
    {
    }
}
