using System;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    /// <summary>
    /// One entry per billing payment already copied, pairing it with its accounting payment.
    /// </summary>
    public class InvoiceNetSuiteImportPaymentImportModel
    {
        /// <summary>
        /// Chargify Payment ID
        /// </summary>
        public string ChargifyPaymentId { get; set; }
        /// <summary>
        /// NetSuite Customer Payment ID
        /// </summary>
        public string NetSuiteCustomerPaymentId { get; set; }
        /// <summary>
        /// The UTC date/time when the payment has been imported
        /// </summary>
        public DateTime ImportedDateTime { get; set; }
    }
}
