using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestration.Queries
{
    /// <summary>
    /// LastOrchestration query handler
    /// </summary>
    public interface ILastOrchestrationQueryHandler 
    {
        /// <summary>
        /// Gets all query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
