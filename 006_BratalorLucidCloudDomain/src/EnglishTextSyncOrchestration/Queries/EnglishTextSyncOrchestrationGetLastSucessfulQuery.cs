/*
 * Query with no parameters, answered by finding the first succeeded sync run.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Queries
{
    public class EnglishTextSyncOrchestrationGetLastSucessfulQuery
    {
        public EnglishTextSyncOrchestrationGetLastSucessfulQuery()
        {
        }
    }
}
