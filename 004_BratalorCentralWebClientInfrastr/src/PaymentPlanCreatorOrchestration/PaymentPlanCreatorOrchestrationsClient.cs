/*
 * Drives the payment plan creator orchestration through the generic orchestration handlers under
 * central/PaymentPlanCreatorOrchestration. Reads use the sequential get-by-id and get-all queries.
 * Create wraps the typed input as Input under a null key. Terminate sends only the Id key. No
 * state is held beyond the HttpClient handed to the base class.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlanCreatorOrchestration
{
    /// <summary>
    /// The HTTP calls of PaymentPlanCreatorOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PaymentPlanCreatorOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; this class keeps no fields.
        /// </summary>
        public PaymentPlanCreatorOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The shared sequential get-by-id handler, picked out by the area prefix. The plain bool
        /// IncludeHistory is always sent.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanCreatorOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanCreatorOrchestrationModel>("central/PaymentPlanCreatorOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// Statuses is posted through Split. CreatedAfter and CreatedBefore bound the range, and
        /// paging sits under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PaymentPlanCreatorOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PaymentPlanCreatorOrchestrationModel>>("central/PaymentPlanCreatorOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The key part is null and the creator input is posted as the Input field.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanCreatorOrchestrationModel>> CreateAsync(PaymentPlanCreatorOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanCreatorOrchestrationModel>("central/PaymentPlanCreatorOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminate sends just the Id key, with a null request and no ETag.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanCreatorOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanCreatorOrchestrationModel>("central/PaymentPlanCreatorOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
