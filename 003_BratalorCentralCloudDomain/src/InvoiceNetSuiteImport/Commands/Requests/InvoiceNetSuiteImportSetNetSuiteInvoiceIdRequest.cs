/*
 * Carries the NetSuite invoice id that the aggregate requires before it accepts completion.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportSetNetSuiteInvoiceIdRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public string NetSuiteInvoiceId { get; set; } = null!;
}
