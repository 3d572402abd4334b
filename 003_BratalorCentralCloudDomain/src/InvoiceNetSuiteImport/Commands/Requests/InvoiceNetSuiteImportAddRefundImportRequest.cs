/*
 * Asks the aggregate to record a refund import with four required IDs: the refund pair and the
 * payment pair it belongs to. A repeated ChargifyRefundTransactionId is rejected.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportAddRefundImportRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public string ChargifyRefundTransactionId { get; set; } = null!;

    [Required]
    public string NetSuiteCustomerRefundId { get; set; } = null!;

    [Required]
    public string ChargifyPaymentId { get; set; } = null!;

    [Required]
    public string NetSuiteCustomerPaymentId { get; set; } = null!;
}
