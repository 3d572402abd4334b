using System;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Models
{
    /// <summary>
    /// One line of an invoice. Rate is held as text, while amounts and tax are doubles.
    /// </summary>
    public class InvoiceItemModel
    {
        public ItemReferenceModel Item { get; set; }

        public double Quantity { get; set; }

        public double Amount { get; set; }

        public string PriceLevelId { get; set; }

        /// <summary>
        /// Gets or sets the description of the order line item.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the rate the item.
        /// </summary>
        public string Rate { get; set; }

        /// <summary>
        /// Gets or sets the tax rate of the line item.
        /// </summary>
        public double TaxRate { get; set; }

        /// <summary>
        /// Gets or sets the tax code for the line item.
        /// </summary>
        public string TaxCode { get; set; }

        /// <summary>
        /// Gets or sets the amount the line item was purchased at prior to tax.
        /// </summary>
        public double GrossAmount { get; set; }

        public string TaxCodeId { get; set; }
        
        /// <summary>
        /// Revenue recognition dates are nullable because not every line has a schedule.
        /// </summary>
        public DateTime? RevRecStartDate { get; set; }
        
        public DateTime? RevRecEndDate { get; set; }
        
        public string RevRecScheduleId { get; set; }

        public double TaxAmount { get; set; }
    }
}
