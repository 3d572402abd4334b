/*
 * Restarts an import with a new invoice modified date. Force starts false and, when set, adds a
 * force-run increment to the metrics.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportRerunForAggregateRequest: IInvoiceNetSuiteImportRequest
{
    public bool Force { get; set; }
    public DateTime InvoiceLastModifiedDate { get; set; }

    public InvoiceNetSuiteImportRerunForAggregateRequest()
    {
        Force = false;
    }
}
