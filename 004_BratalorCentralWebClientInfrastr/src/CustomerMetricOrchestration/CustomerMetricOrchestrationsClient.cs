/*
 * Reads, starts and stops customer metric orchestrations on the host, each as one post through
 * CentralApiClient to a route under central/CustomerMetricOrchestration. The routes reuse the
 * generic orchestration handler names, and the area segment ties them to this orchestration type.
 * Reads send plain anonymous objects. Create and terminate send the base's Command with either the
 * identity part or the request part null. The date filters here are DateTime.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerMetricOrchestration
{
    /// <summary>
    /// The HTTP calls of CustomerMetricOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerMetricOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes to the base unchanged, and the relative routes depend on how that
        /// client and the base are set up.
        /// </summary>
        public CustomerMetricOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// IncludeHistory has no default, so every read says whether history is wanted.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricOrchestrationModel>("central/CustomerMetricOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// The statuses string is run through the base class's Split before it is sent. The paging
        /// values are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerMetricOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerMetricOrchestrationModel>>("central/CustomerMetricOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// With no id yet, the identity part is null and the input is wrapped in an Input member of
        /// the request part.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricOrchestrationModel>> CreateAsync(CustomerMetricOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricOrchestrationModel>("central/CustomerMetricOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Only the id is needed, so the request part is null.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricOrchestrationModel>("central/CustomerMetricOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
