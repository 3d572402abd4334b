/*
 * Describes a full invoice: id, number, customer, billing and optional shipping details, currency,
 * line items, amounts, status, tax id, credit and refund. DataAnnotations validation requires id,
 * number, info, customer, billing, currency, subtotal, total and status, while shipping, items,
 * discount, tax and tax id may stay null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceModel
    {
        [Required]
        public string Id { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Number { get; set; }

        [Required]
        public InvoiceBratalorInfoModel BratalorInfo { get; set; }

        [Required]
        public InvoiceCustomerModel Customer { get; set; }

        [Required]
        public InvoiceBillingModel Billing { get; set; }

        public InvoiceShippingModel Shipping { get; set; }

        [Required]
        public string Currency { get; set; }

        public IEnumerable<InvoiceItemModel> Items { get; set; }

        [Required]
        public decimal Subtotal { get; set; }

        /// <summary>
        /// Null by default, which keeps an unset discount apart from a zero one; Tax below works
        /// the same way.
        /// </summary>
        public decimal? Discount { get; set; } = null;

        public decimal? Tax { get; set; } = null;

        [Required]
        public decimal Total { get; set; }

        [Required]
        public string Status { get; set; }

        public string TaxId { get; set; }

        public decimal Credit { get; set; }

        public decimal Refund { get; set; }
    }
}
