/*
 * Wraps the central host's SubscriptionServiceCreditNetSuiteImportOrchestration routes. Each
 * method pairs a fixed route with a request body and hands both to the base class's PostAsync,
 * which returns a typed SwaggerResponse. The two reads send a plain anonymous object. Create and
 * terminate wrap their data with the base's Command helper: the id goes in the first slot and the
 * payload in the second. Every call uses POST, the reads included, and passes its cancellation
 * token straight on.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionServiceCreditNetSuiteImportOrchestration
{
    /// <summary>
    /// The HTTP calls of SubscriptionServiceCreditNetSuiteImportOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base class unchanged.
        /// </summary>
        public SubscriptionServiceCreditNetSuiteImportOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds the includeHistory flag beside the id and nothing else.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>("central/SubscriptionServiceCreditNetSuiteImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// The paging values are nested under PageParameters instead of sitting at the top level.
        /// The statuses string is sent as the base's Split returns it, not as given.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>>("central/SubscriptionServiceCreditNetSuiteImportOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The id slot is null because the run is not yet there to address. The input sits under an
        /// Input field of the payload.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>> CreateAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>("central/SubscriptionServiceCreditNetSuiteImportOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Only the id is sent, and the command carries no payload.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>("central/SubscriptionServiceCreditNetSuiteImportOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
