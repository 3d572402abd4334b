/*
 * Drives subscription import orchestrations through generically named Orchestration handlers under
 * the central/SubscriptionImportOrchestration prefix. Queries send flat bodies. Create and
 * terminate go through Command. Create passes a null identity, because no id exists before the
 * orchestration is made.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionImportOrchestration
{
    /// <summary>
    /// The HTTP calls of SubscriptionImportOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionImportOrchestrationsClient : CentralApiClient
    {
        public SubscriptionImportOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// includeHistory is sent as a plain bool, so every call states it explicitly.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionImportOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionImportOrchestrationModel>("central/SubscriptionImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// statuses arrives as one string and is turned by the inherited Split into the Statuses
        /// value of the body. The date filters here are CreatedAfter and CreatedBefore, and paging
        /// is nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionImportOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionImportOrchestrationModel>>("central/SubscriptionImportOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The identity is null and the caller's input is wrapped as the Input property of the
        /// body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionImportOrchestrationModel>> CreateAsync(SubscriptionImportCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionImportOrchestrationModel>("central/SubscriptionImportOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminating sends only the id with a null body and expects the orchestration model back.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionImportOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionImportOrchestrationModel>("central/SubscriptionImportOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
