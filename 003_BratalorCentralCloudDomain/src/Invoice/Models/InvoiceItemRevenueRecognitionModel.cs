/*
 * Carries a required start and end time for an invoice item's revenue recognition period.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceItemRevenueRecognitionModel
    {
        [Required]
        public DateTime Start { get; set; }

        [Required]
        public DateTime End { get; set; }
    }
}
