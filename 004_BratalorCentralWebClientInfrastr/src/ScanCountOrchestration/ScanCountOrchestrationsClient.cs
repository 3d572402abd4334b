/*
 * Exposes the scan count orchestration routes of the central host as async POST calls built on
 * CentralApiClient. Lookups and listing send anonymous query bodies, and GetAllAsync passes the
 * statuses string through Split and nests paging under PageParameters. Create and terminate build
 * their bodies with Command. Create supplies no Id object and wraps the caller's input as an Input
 * property, while terminate supplies only an Id. Results come back as the orchestration model, or
 * a collection of it, in a SwaggerResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Exceptions;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.ScanCountOrchestration
{
    /// <summary>
    /// The HTTP calls of ScanCountOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ScanCountOrchestrationsClient : CentralApiClient
    {
        public ScanCountOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<ScanCountOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<ScanCountOrchestrationModel>("central/ScanCountOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// Nullable date bounds and paging values are sent as they are. For example, maxItemCount
        /// 10 with no token yields PageParameters { MaxItemCount = 10, ContinuationToken = null }.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ScanCountOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ScanCountOrchestrationModel>>("central/ScanCountOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The input model is not handed to Command directly but inside new { Input = input }, so
        /// it reaches the route as a property named Input. A null input still produces that
        /// wrapper.
        /// </summary>
        public Task<SwaggerResponse<ScanCountOrchestrationModel>> CreateAsync(ScanCountOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<ScanCountOrchestrationModel>("central/ScanCountOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Sends Id alone, with no ETag and no request data.
        /// </summary>
        public Task<SwaggerResponse<ScanCountOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ScanCountOrchestrationModel>("central/ScanCountOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
