/*
 * Carries no data. The aggregate accepts it only from Error and then marks the run Completed.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportCompletedForUserRequest : IInvoiceNetSuiteImportRequest
{
}
