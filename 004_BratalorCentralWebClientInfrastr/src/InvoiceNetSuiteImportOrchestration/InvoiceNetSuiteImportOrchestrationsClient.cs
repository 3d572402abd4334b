/*
 * Drives the invoice NetSuite import orchestration through the host's generic orchestration
 * handlers under central/InvoiceNetSuiteImportOrchestration. The sequential get-by-id and get-all
 * queries read instances. Create wraps the typed input as Input under a null key. Terminate sends
 * only the Id key. The only state is the HttpClient handed to the base class.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.InvoiceNetSuiteImportOrchestration
{
    /// <summary>
    /// The HTTP calls of InvoiceNetSuiteImportOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class InvoiceNetSuiteImportOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; no fields are kept here.
        /// </summary>
        public InvoiceNetSuiteImportOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Uses the shared OrchestrationSequentialGetByIdQuery handler name; only the area prefix
        /// ties it to this orchestration. IncludeHistory is always posted.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportOrchestrationModel>("central/InvoiceNetSuiteImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// The statuses string is posted through Split rather than raw. The date bounds are
        /// CreatedAfter and CreatedBefore, and paging sits under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<InvoiceNetSuiteImportOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<InvoiceNetSuiteImportOrchestrationModel>>("central/InvoiceNetSuiteImportOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The key part is null because a new orchestration has no Id yet; the input is posted as
        /// Input.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportOrchestrationModel>> CreateAsync(InvoiceNetSuiteImportOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportOrchestrationModel>("central/InvoiceNetSuiteImportOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminate carries the Id key only, with no ETag and a null request.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportOrchestrationModel>("central/InvoiceNetSuiteImportOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
