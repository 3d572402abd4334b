using System;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    /// <summary>
    /// Each refund keeps both its own IDs and the payment it refunds, linking it to that payment's
    /// accounting record.
    /// </summary>
    public class InvoiceNetSuiteImportRefundImportModel
    {
        /// <summary>
        /// Chargify Transaction Refund ID
        /// </summary>
        public string ChargifyRefundTransactionId { get; set; }
        /// <summary>
        /// Chargify Payment ID
        /// </summary>
        public string ChargifyPaymentId { get; set; }
        /// <summary>
        /// NetSuite Customer Payment ID
        /// </summary>
        public string NetSuiteCustomerPaymentId { get; set; }
        /// <summary>
        /// NetSuite Customer Refund ID
        /// </summary>
        public string NetSuiteCustomerRefundId { get; set; }
        /// <summary>
        /// The UTC date/time when the refund has been imported
        /// </summary>
        public DateTime ImportedDateTime { get; set; }
    }
}
