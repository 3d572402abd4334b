/*
 * Holds no data. Passing it to the query handler selects the overload that pages through results
 * for the first Completed orchestration.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;

public class InvoiceNetSuiteImportOrchestrationGetLastSuccessfulQuery
{

}
