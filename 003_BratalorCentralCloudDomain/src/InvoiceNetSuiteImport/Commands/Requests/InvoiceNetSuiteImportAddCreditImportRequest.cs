/*
 * Asks the aggregate to record a credit note import. Only the credit note id is required and
 * serves as the duplicate key; the other two are stored as given, null included.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportAddCreditImportRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public string ChargifyCreditNoteId { get; set; } = null!;

    public string? ChargifyCreditNoteNumber { get; set; }

    public string? ChargifyCreditId { get; set; }
}
