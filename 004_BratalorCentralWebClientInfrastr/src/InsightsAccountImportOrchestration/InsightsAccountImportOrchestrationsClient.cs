/*
 * Drives the insights account import orchestration through the host's generic orchestration
 * handlers, routed under central/InsightsAccountImportOrchestration. The reads use the sequential
 * get-by-id and get-all queries. Create passes a null key and wraps the typed input as Input.
 * Terminate passes only an Id key. Only the HttpClient handed to the base class is kept, so calls
 * need no set order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.InsightsAccountImportOrchestration
{
    /// <summary>
    /// The HTTP calls of InsightsAccountImportOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class InsightsAccountImportOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; this class keeps no fields.
        /// </summary>
        public InsightsAccountImportOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The route names the shared OrchestrationSequentialGetByIdQuery handler, and the area
        /// prefix picks the orchestration. IncludeHistory is always sent, since the parameter is a
        /// plain bool.
        /// </summary>
        public Task<SwaggerResponse<InsightsAccountImportOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<InsightsAccountImportOrchestrationModel>("central/InsightsAccountImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// Statuses comes in as one string and is posted through Split, not raw. The date bounds
        /// are CreatedAfter and CreatedBefore, not the OnOrAfter names the import clients use.
        /// </summary>
        public Task<SwaggerResponse<ICollection<InsightsAccountImportOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<InsightsAccountImportOrchestrationModel>>("central/InsightsAccountImportOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// There is no Id key, so the key part of Command is null and the input travels as the
        /// Input field of the request.
        /// </summary>
        public Task<SwaggerResponse<InsightsAccountImportOrchestrationModel>> CreateAsync(InsightsAccountImportOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<InsightsAccountImportOrchestrationModel>("central/InsightsAccountImportOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminate sends only the Id key, with no ETag and a null request.
        /// </summary>
        public Task<SwaggerResponse<InsightsAccountImportOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InsightsAccountImportOrchestrationModel>("central/InsightsAccountImportOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
