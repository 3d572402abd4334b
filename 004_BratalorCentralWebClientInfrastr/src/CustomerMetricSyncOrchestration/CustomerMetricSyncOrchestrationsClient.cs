/*
 * Reads, starts and stops customer metric sync orchestrations on the host, each as one post
 * through CentralApiClient to a route under central/CustomerMetricSyncOrchestration. The handler
 * names in the routes are the generic orchestration ones, and the area segment picks this
 * orchestration type. Reads are plain anonymous objects. Create and terminate go through the
 * base's Command with one of its two parts null. The shape matches the metric orchestration client
 * except for the route area and the model types.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerMetricSyncOrchestration
{
    /// <summary>
    /// The HTTP calls of CustomerMetricSyncOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerMetricSyncOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is passed to the base as is, and the relative routes below resolve
        /// through that client and the base.
        /// </summary>
        public CustomerMetricSyncOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// IncludeHistory is required on every read because it has no default.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricSyncOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricSyncOrchestrationModel>("central/CustomerMetricSyncOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// The statuses string passes through the base class's Split rather than being sent raw.
        /// MaxItemCount and ContinuationToken are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerMetricSyncOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerMetricSyncOrchestrationModel>>("central/CustomerMetricSyncOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// There is no id before creation, so the identity part is null and the input sits under an
        /// Input member of the request part.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricSyncOrchestrationModel>> CreateAsync(CustomerMetricSyncOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricSyncOrchestrationModel>("central/CustomerMetricSyncOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminating sends the id alone, with a null request part.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricSyncOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricSyncOrchestrationModel>("central/CustomerMetricSyncOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
