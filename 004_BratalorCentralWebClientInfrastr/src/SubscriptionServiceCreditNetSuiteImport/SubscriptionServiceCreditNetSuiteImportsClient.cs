/*
 * Covers the service-credit NetSuite import records under
 * central/SubscriptionServiceCreditNetSuiteImport. Besides get, list, add and rerun, it fetches a
 * service credit summary and posts two state-changing commands. Every command calls Command with
 * the id, plus the eTag where the method takes one, and the request or null as the body. Reads
 * post flat anonymous bodies, and both single-item reads declare a nullable model.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionServiceCreditNetSuiteImport
{
    /// <summary>
    /// The HTTP calls of SubscriptionServiceCreditNetSuiteImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionServiceCreditNetSuiteImportsClient : CentralApiClient
    {
        public SubscriptionServiceCreditNetSuiteImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The result model is declared nullable.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportModel?>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportModel?>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The body holds the date filters, status and searchText at the top level, with no
        /// customer or account id. Paging is nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionServiceCreditNetSuiteImportModel>>> GetAllAsync(string argument1, DateTimeOffset? createdOnOrAfter, DateTimeOffset? createdBefore, DateTimeOffset? modifiedOnOrAfter, DateTimeOffset? modifiedBefore, string status, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionServiceCreditNetSuiteImportModel>>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Adding sends the id with a null body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportModel>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The eTag is paired with the id, and the rerun request is the body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportModel>> RerunAsync(string id, string eTag, SubscriptionServiceCreditNetSuiteImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportModel>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// The summary is a different model, SubscriptionServiceCreditSummaryModel, fetched by id
        /// from its own GetById route under the same prefix. The result may be null.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditSummaryModel?>> GetSubscriptionServiceCreditSummaryAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditSummaryModel?>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditSummaryGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The caller's request is the body, and the id and eTag form the identity. The updated
        /// import model is expected back.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportModel>> ResetStartAndEndTimesAsync(string id, string eTag, SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportModel>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// This uses the same identity shape as the reset call. Its request type and route name the
        /// CompletedForUser handler.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionServiceCreditNetSuiteImportModel>> MarkCompletedAsync(string id, string eTag, SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionServiceCreditNetSuiteImportModel>("central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
