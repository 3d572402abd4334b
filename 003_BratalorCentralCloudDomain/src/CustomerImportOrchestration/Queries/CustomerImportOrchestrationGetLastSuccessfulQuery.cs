/*
 * Parameterless query asking the handler for the first Completed import orchestration it can find.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Queries
{
    public class CustomerImportOrchestrationGetLastSuccessfulQuery
    {
        public CustomerImportOrchestrationGetLastSuccessfulQuery()
        {
        }
    }
}
