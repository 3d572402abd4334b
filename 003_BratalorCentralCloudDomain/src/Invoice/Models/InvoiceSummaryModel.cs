/*
 * A reduced form of InvoiceModel that keeps the id, aggregate info, number, currency, total and
 * status. It holds the customer only as CustomerId, and it drops billing, shipping, items and the
 * amount breakdown.
 */
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceSummaryModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string CustomerId { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Number { get; set; }

        [Required]
        public string Currency { get; set; }

        [Required]
        public decimal Total { get; set; }

        [Required]
        public string Status { get; set; }
    }
}
