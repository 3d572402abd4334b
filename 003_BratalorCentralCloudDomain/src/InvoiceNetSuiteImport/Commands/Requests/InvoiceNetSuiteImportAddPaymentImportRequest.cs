/*
 * Asks the aggregate to record a payment import. Both IDs are required, and ChargifyPaymentId
 * alone decides whether it is a duplicate.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportAddPaymentImportRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public string ChargifyPaymentId { get; set; } = null!;

    [Required]
    public string NetSuiteCustomerPaymentId { get; set; } = null!;
}
