/*
 * Describes one vendor of an item: id, name, subsidiary, purchase price, and whether it is a
 * preferred vendor.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models
{
    public class ItemVendorModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool PreferredVendor { get; set; }

        public SubsidiaryEnum Subsidiary { get; set; }

        public ItemVendorPurchasePriceModel PurchasePrice { get; set; }
    }
}
