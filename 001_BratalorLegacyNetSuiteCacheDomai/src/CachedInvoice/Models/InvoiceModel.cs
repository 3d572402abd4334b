/*
 * Describes a cached invoice: the customer and the record it was created from, its dates, amounts,
 * line items, addresses, shipping, currency and terms, plus the shared ETag and aggregate info.
 */
using System;
using System.Collections.Generic;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Models
{
    public class InvoiceModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public ClassReferenceModel Customer { get; set; }

        public ClassReferenceModel CreatedFrom { get; set; }

        public string TransactionNumber { get; set; }

        /// <summary>
        /// DueDate and SalesEffectiveDate are non-nullable, while ShipDate is nullable, so only the
        /// ship date can be absent.
        /// </summary>
        public DateTime DueDate { get; set; }

        public DateTime SalesEffectiveDate { get; set; }

        public SubsidiaryEnum Subsidiary { get; set; }

        /// <summary>
        /// Total, AmountDue, Tax and SubTotal are each stored separately; nothing here computes one
        /// of them from the others.
        /// </summary>
        public double Total { get; set; }

        public double AmountDue { get; set; }

        public IEnumerable<InvoiceItemModel> ItemModels { get; set; }
        
        public string Memo { get; set; }
        
        public double Tax { get; set; }
        
        public double SubTotal { get; set; }
        
        /// <summary>
        /// The billing and shipping addresses are plain strings here, not the AddressModel that the
        /// contact info models use.
        /// </summary>
        public string BillingAddress { get; set; }
        
        public string ShippingAdddress { get; set; }
        
        public string TaxId { get; set; }
        
        public DateTime? ShipDate { get; set; }
        
        public string ShipMethod { get; set; }
        
        public CurrencyReferenceModel Currency { get; set; }
        /// <summary>
        /// Terms uses the general ReferenceModel, while Currency uses CurrencyReferenceModel.
        /// </summary>
        public ReferenceModel Terms { get; set; }
    }
}
