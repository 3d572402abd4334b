/*
 * Ties one amount to a price level and a currency; an item's Prices list holds several of these.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models
{
    public class ItemPriceModel
    {
        public double Amount { get; set; }

        public ItemPriceLevelReferenceModel Level { get; set; }

        public CurrencyReferenceModel Currency { get; set; }
    }
}
