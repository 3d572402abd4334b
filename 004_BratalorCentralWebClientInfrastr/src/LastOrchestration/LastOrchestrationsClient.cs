/*
 * Gives the host's LastOrchestrationGetAllQuery route a typed method, and leaves the sending to
 * the inherited PostAsync of CentralApiClient.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;
using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.LastOrchestration
{
    /// <summary>
    /// The HTTP calls of LastOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class LastOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes straight to the base class, which sends every request.
        /// </summary>
        public LastOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The anonymous body carries only PastWarningThreshold, under the name the host's query
        /// uses, and the models come back wrapped in a SwaggerResponse.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<LastOrchestrationModel>>> GetAllAsync(bool? pastWarningThreshold, int? take, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<LastOrchestrationModel>>("central/LastOrchestration/LastOrchestrationGetAllQuery", new { PastWarningThreshold = pastWarningThreshold }, cancellationToken);
    }
}
