using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Queries
{
    /// <summary>
    /// Query the last successful <see cref="ScanCountOrchestrationModel"/>
    /// </summary>
    public class ScanCountOrchestrationGetLastSuccessfulQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationGetLastSuccessfulQuery"/> class.
        /// </summary>
        public ScanCountOrchestrationGetLastSuccessfulQuery()
        {
        }
    }
}
