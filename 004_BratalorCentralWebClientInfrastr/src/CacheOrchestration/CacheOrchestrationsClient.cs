/*
 * Gives typed calls for cache orchestration runs: read one run with or without history, list runs
 * by creation dates and statuses, start a run with a CacheOrchestrationCreateInputModel, or
 * terminate one. Routes join the CacheOrchestration segment with the shared orchestration handler
 * names. Paged lists nest MaxItemCount and ContinuationToken under PageParameters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Net.Http;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.WebClient.Infrastructure.CacheOrchestration
{
    /// <summary>
    /// The HTTP calls of CacheOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CacheOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient, which sends every request below.
        /// </summary>
        public CacheOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// includeHistory is a non-nullable bool and is always in the body.
        /// </summary>
        public Task<SwaggerResponse<CacheOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<CacheOrchestrationModel>("central/CacheOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// statuses goes through Split, while the creation dates and paging values are sent as
        /// given, nulls included.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CacheOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CacheOrchestrationModel>>("central/CacheOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Unlike a without-input create, this one carries data: the input model is wrapped as
        /// Input in the request part of the command, and the identity part is null.
        /// </summary>
        public Task<SwaggerResponse<CacheOrchestrationModel>> CreateAsync(CacheOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<CacheOrchestrationModel>("central/CacheOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminating sends only the run's id, with no eTag and a null request.
        /// </summary>
        public Task<SwaggerResponse<CacheOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CacheOrchestrationModel>("central/CacheOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
