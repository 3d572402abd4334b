/*
 * Describes a cached item: its names, type, prices by level and currency, tax schedule, optional
 * subscription frequency, class, subsidiaries, income and expense accounts, vendors and drop-ship
 * flag, plus the shared ETag and aggregate info.
 */
using System.Collections.Generic;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models
{
    public class ItemModel : IAggregateModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public ItemTypeEnum Type { get; set; }

        public IEnumerable<ItemPriceModel> Prices { get; set; }

        public TaxScheduleReferenceModel TaxSchedule { get; set; }

        /// <summary>
        /// Nullable and taken from the CachedSubscription models, so an item can have no frequency.
        /// </summary>
        public SubscriptionFrequencyEnum? Frequency { get; set; }
        
        public ClassReferenceModel Class { get; set; }

        public string VendorName { get; set; }

        public IEnumerable<SubsidiaryEnum> Subsidiaries { get; set; }

        /// <summary>
        /// This is a single optional price for the item; each vendor also carries its own purchase
        /// price and currency in Vendors.
        /// </summary>
        public double? PurchasePrice { get; set; }

        public IncomeAccountReferenceModel IncomeAccount { get; set; }

        public ExpenseAccountReferenceModel ExpenseAccount { get; set; }

        public IEnumerable<ItemVendorModel> Vendors { get; set; }

        public bool IsDropShipItem { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }
    }
}
