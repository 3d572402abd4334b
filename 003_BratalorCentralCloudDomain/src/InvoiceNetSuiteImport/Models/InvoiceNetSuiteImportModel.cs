/*
 * Holds the stored state of one invoice import aggregate: its ID and ETag revision, the linked
 * NetSuite customer, sales order and invoice IDs, process status, error, start and end dates,
 * duration, lock flag and expiry, metrics, and lists of payments, refunds and credits already
 * imported. Many links are nullable, so code reading them must expect null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    public class InvoiceNetSuiteImportModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Revision number
        /// </summary>
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        [Required]
        public DateTime InvoiceLastModifiedDate { get; set; }
        /// <summary>
        /// These record links are nullable and can stay unset.
        /// </summary>
        public string? NetSuiteCustomerId { get; set; }
        public string? NetSuiteSalesOrderId { get; set; }
        public string? NetSuiteInvoiceId { get; set; }
        public string? ProductImportId { get; set; }
        public string? SubscriptionId { get; set; }
        public InvoiceNetSuiteImportTypeEnum? Type { get; set; }

        [Required]
        public ProcessStatusEnum Status { get; set; }
        public ErrorModel? Error { get; set; }
        [Required]
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        [Required]
        public TimeSpan Duration { get; set; }
        /// <summary>
        /// The expiry can be null even when Locked is true; the types do not tie the two together.
        /// </summary>
        public DateTime? LockExpiration { get; set; }
        [Required]
        public bool Locked { get; set; }

        /// <summary>
        /// Metrics of the last import
        /// </summary>
        [Required]
        public ImportMetricsModel Metrics { get; set; }
        /// <summary>
        /// These collections are nullable, so a reader may find null as well as an empty sequence.
        /// </summary>
        public IEnumerable<InvoiceNetSuiteImportPaymentImportModel>? PaymentImports { get; set; }
        public IEnumerable<InvoiceNetSuiteImportRefundImportModel>? RefundImports { get; set; }
        public IEnumerable<InvoiceNetSuiteImportCreditImportModel>? CreditImports { get; set; }
    }
}
