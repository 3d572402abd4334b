/*
 * Pairs a vendor's purchase amount with the currency it is stated in.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models
{
    public class ItemVendorPurchasePriceModel
    {
        public double Amount { get; set; }

        public CurrencyReferenceModel Currency { get; set; }
    }
}
