/*
 * Carries no data; only its type distinguishes it from the other requests.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportProcessRequest : IInvoiceNetSuiteImportRequest
{
}
