/*
 * Wraps a CurrencyModel in the shared CachedAggregateModel base, like the other cached aggregate
 * models.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Models
{
    public class CachedCurrencyModel : CachedAggregateModel<CurrencyModel>, IAggregateModel
    {
    }
}
