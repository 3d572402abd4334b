/*
 * Exposes the Salesforce partner sync orchestration routes of the central host as async POST calls
 * through CentralApiClient's helpers. The two queries send plain anonymous bodies. Create and
 * terminate go through Command with an optional Id object and no request payload. GetAllAsync
 * turns a single statuses string into the Statuses field through the base class's Split, and it
 * nests paging under PageParameters. Each call returns the orchestration model, or a collection of
 * it, wrapped in a SwaggerResponse.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.SalesforcePartnerSyncOrchestration
{
    /// <summary>
    /// The HTTP calls of SalesforcePartnerSyncOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SalesforcePartnerSyncOrchestrationsClient : CentralApiClient
    {
        public SalesforcePartnerSyncOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// includeHistory is a plain bool, not a nullable one, so the body always carries
        /// IncludeHistory as true or false.
        /// </summary>
        public Task<SwaggerResponse<SalesforcePartnerSyncOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<SalesforcePartnerSyncOrchestrationModel>("central/SalesforcePartnerSyncOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// statuses arrives as one string, not a list, and Split decides what the Statuses field
        /// holds. The date bounds are createdAfter and createdBefore, and they are sent as null
        /// when unset.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SalesforcePartnerSyncOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SalesforcePartnerSyncOrchestrationModel>>("central/SalesforcePartnerSyncOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Takes no input at all: both arguments to Command are null, so nothing from the caller
        /// goes into the body.
        /// </summary>
        public Task<SwaggerResponse<SalesforcePartnerSyncOrchestrationModel>> CreateAsync(CancellationToken cancellationToken = default) =>
            PostAsync<SalesforcePartnerSyncOrchestrationModel>("central/SalesforcePartnerSyncOrchestration/OrchestrationCreateRequest", Command(null, null), cancellationToken);

        /// <summary>
        /// Only Id identifies the orchestration, and no ETag or request data is sent.
        /// </summary>
        public Task<SwaggerResponse<SalesforcePartnerSyncOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SalesforcePartnerSyncOrchestrationModel>("central/SalesforcePartnerSyncOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
