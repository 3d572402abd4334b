/*
 * Carries the invoice's last modified date, which the aggregate constructor copies when a run
 * starts.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportAddForAggregateRequest: IInvoiceNetSuiteImportRequest
{
    public DateTime InvoiceLastModifiedDate { get; set; }
}
