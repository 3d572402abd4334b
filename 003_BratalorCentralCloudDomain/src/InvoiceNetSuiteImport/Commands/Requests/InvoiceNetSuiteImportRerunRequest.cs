/*
 * Asks for a rerun, forced or not. Force starts false, and unlike the aggregate variant it carries
 * no invoice date.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportRerunRequest: IInvoiceNetSuiteImportRequest
{
    public bool Force { get; set; }

    public InvoiceNetSuiteImportRerunRequest()
    {
        Force = false;
    }
}
