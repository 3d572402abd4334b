/*
 * Wraps the host's invoice NetSuite import handlers, posting to routes under
 * central/InvoiceNetSuiteImport and returning typed SwaggerResponse results. The reads post
 * anonymous query objects. The writes go through Command with an Id key, and rerun and completion
 * also take the record's ETag and a request. Method names do not always match route names, so the
 * route string decides which handler runs. The class holds nothing beyond the HttpClient passed to
 * its base.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.InvoiceNetSuiteImport
{
    /// <summary>
    /// The HTTP calls of InvoiceNetSuiteImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class InvoiceNetSuiteImportsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; this class adds no fields.
        /// </summary>
        public InvoiceNetSuiteImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Posts only Id to the get-by-id query route.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportModel>("central/InvoiceNetSuiteImport/InvoiceNetSuiteImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Filters by NetSuiteInvoiceId, four optional date bounds, a single Status string and
        /// SearchText, with paging nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<InvoiceNetSuiteImportModel>>> GetAllAsync(string netSuiteInvoiceId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<InvoiceNetSuiteImportModel>>("central/InvoiceNetSuiteImport/InvoiceNetSuiteImportGetAllQuery", new { NetSuiteInvoiceId = netSuiteInvoiceId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The request part is null, so an add sends nothing but the Id key.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportModel>("central/InvoiceNetSuiteImport/InvoiceNetSuiteImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// A rerun needs Id, the current ETag and the rerun request.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportModel>> RerunAsync(string id, string eTag, InvoiceNetSuiteImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportModel>("central/InvoiceNetSuiteImport/InvoiceNetSuiteImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Posts to the InvoiceNetSuiteImportCompletedForUserRequest route; the method name
        /// differs, but the route string is what picks the handler. Keyed by Id and ETag.
        /// </summary>
        public Task<SwaggerResponse<InvoiceNetSuiteImportModel>> MarkCompletedAsync(string id, string eTag, InvoiceNetSuiteImportCompletedForUserRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceNetSuiteImportModel>("central/InvoiceNetSuiteImport/InvoiceNetSuiteImportCompletedForUserRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
