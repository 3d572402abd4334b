/*
 * Carries no data. The aggregate accepts it only while Running with NetSuiteInvoiceId set.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportCompletedRequest : IInvoiceNetSuiteImportRequest
{
}
