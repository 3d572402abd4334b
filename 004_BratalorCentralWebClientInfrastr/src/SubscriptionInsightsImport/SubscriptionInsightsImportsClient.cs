/*
 * Covers the Insights import records under central/SubscriptionInsightsImport. Single and
 * filtered, paged reads post flat bodies. Add and rerun post what Command builds from an identity
 * object and a body. Rerun puts the eTag beside the id in that identity, and the rerun request is
 * its body.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionInsightsImport
{
    /// <summary>
    /// The HTTP calls of SubscriptionInsightsImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionInsightsImportsClient : CentralApiClient
    {
        public SubscriptionInsightsImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Only the id is sent.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionInsightsImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionInsightsImportModel>("central/SubscriptionInsightsImport/SubscriptionInsightsImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// All filters, including customerId and insightsAccountId, go into the body as given.
        /// Paging is nested under PageParameters, so maxItemCount 10 with a token from the caller
        /// sends both there.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionInsightsImportModel>>> GetAllAsync(string customerId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string insightsAccountId, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionInsightsImportModel>>("central/SubscriptionInsightsImport/SubscriptionInsightsImportGetAllQuery", new { CustomerId = customerId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, InsightsAccountId = insightsAccountId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Add sends the id as identity and null as the body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionInsightsImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionInsightsImportModel>("central/SubscriptionInsightsImport/SubscriptionInsightsImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The eTag travels with the id in Command's first argument, and the rerun request is the
        /// second.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionInsightsImportModel>> RerunAsync(string id, string eTag, SubscriptionInsightsImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionInsightsImportModel>("central/SubscriptionInsightsImport/SubscriptionInsightsImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
