/*
 * Declares a single read that returns the last orchestration models matched by the query as a
 * plain sequence, with no paging. Both the query and the model types come from the shared cloud
 * core library.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;
using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.LastOrchestration
{
    /// <summary>
    /// What LastOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ILastOrchestrationWebClient
    {
        Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
