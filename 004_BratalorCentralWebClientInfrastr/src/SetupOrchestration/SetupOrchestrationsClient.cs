/*
 * Exposes the setup orchestration routes of the central host as async POST calls through
 * CentralApiClient. The query calls send anonymous bodies, with statuses run through Split and
 * paging nested under PageParameters. Terminate gives Command an Id and no request. Create gives
 * it no Id and wraps the setup input as an Input property. Results are the setup orchestration
 * model, or a collection of it, in a SwaggerResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Exceptions;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.SetupOrchestration
{
    /// <summary>
    /// The HTTP calls of SetupOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SetupOrchestrationsClient : CentralApiClient
    {
        public SetupOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// IncludeHistory is always sent, because it is a non-nullable bool.
        /// </summary>
        public Task<SwaggerResponse<SetupOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<SetupOrchestrationModel>("central/SetupOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// statuses goes in as one string, and Split decides how it becomes the Statuses value.
        /// createdAfter, createdBefore and the paging values pass through as null when unset.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SetupOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SetupOrchestrationModel>>("central/SetupOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Only Id is handed to Command, with null as the request and no ETag.
        /// </summary>
        public Task<SwaggerResponse<SetupOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SetupOrchestrationModel>("central/SetupOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The input sits under Input in the request handed to Command, so renaming that property
        /// changes the JSON the route reads.
        /// </summary>
        public Task<SwaggerResponse<SetupOrchestrationModel>> CreateAsync(SetupOrchestrationInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<SetupOrchestrationModel>("central/SetupOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);
    }
}
