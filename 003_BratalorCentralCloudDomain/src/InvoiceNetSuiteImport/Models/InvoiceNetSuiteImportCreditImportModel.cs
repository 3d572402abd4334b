/*
 * Records one imported Chargify credit note by ID and number; the credit ID may be null.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    public class InvoiceNetSuiteImportCreditImportModel
    {
        public string ChargifyCreditNoteId { get; set; }
        public string ChargifyCreditNoteNumber { get; set; }
        public string? ChargifyCreditId { get; set; }
    }
}
