/*
 * Drives the last orchestration monitor orchestration through the generic orchestration handlers
 * under central/LastOrchestrationMonitorOrchestration. Reads use the sequential get-by-id and
 * get-all queries. Unlike the other orchestration clients, create takes no input and posts to the
 * create-without-input route with both Command parts null. Terminate sends only an Id key. No
 * state is held beyond the HttpClient passed to the base.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.LastOrchestrationMonitorOrchestration
{
    /// <summary>
    /// The HTTP calls of LastOrchestrationMonitorOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; this class adds no fields.
        /// </summary>
        public LastOrchestrationMonitorOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The shared sequential get-by-id handler, picked out by the area prefix. The bool
        /// IncludeHistory is always part of the body.
        /// </summary>
        public Task<SwaggerResponse<LastOrchestrationMonitorOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<LastOrchestrationMonitorOrchestrationModel>("central/LastOrchestrationMonitorOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// Statuses is passed through Split before posting. CreatedAfter and CreatedBefore bound
        /// the range, and paging is nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<LastOrchestrationMonitorOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<LastOrchestrationMonitorOrchestrationModel>>("central/LastOrchestrationMonitorOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// No input model exists for this orchestration, so it uses
        /// OrchestrationCreateWithoutInputRequest and posts Command with both the key and the
        /// request null.
        /// </summary>
        public Task<SwaggerResponse<LastOrchestrationMonitorOrchestrationModel>> CreateAsync(CancellationToken cancellationToken = default) =>
            PostAsync<LastOrchestrationMonitorOrchestrationModel>("central/LastOrchestrationMonitorOrchestration/OrchestrationCreateWithoutInputRequest", Command(null, null), cancellationToken);

        /// <summary>
        /// Terminate sends the Id key with a null request and no ETag.
        /// </summary>
        public Task<SwaggerResponse<LastOrchestrationMonitorOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<LastOrchestrationMonitorOrchestrationModel>("central/LastOrchestrationMonitorOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
