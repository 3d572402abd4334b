/*
 * Covers the Lucid import records under central/SubscriptionLucidImport: get by id, filtered and
 * paged listing, add and rerun. Unlike the Compass and Insights clients, the date filters are
 * DateTimeOffset values. The single-item result is declared nullable. Add and rerun wrap identity
 * and body through Command, with the eTag next to the id on rerun.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionLucidImport
{
    /// <summary>
    /// The HTTP calls of SubscriptionLucidImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionLucidImportsClient : CentralApiClient
    {
        public SubscriptionLucidImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The result model is declared nullable, so a caller must be ready for a response whose
        /// model is null.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionLucidImportModel?>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionLucidImportModel?>("central/SubscriptionLucidImport/SubscriptionLucidImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The dates are DateTimeOffset, so their offset is part of what is sent. Paging values sit
        /// under PageParameters, and the other filters sit at the top level as given.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionLucidImportModel>>> GetAllAsync(string customerId, DateTimeOffset? createdOnOrAfter, DateTimeOffset? createdBefore, DateTimeOffset? modifiedOnOrAfter, DateTimeOffset? modifiedBefore, string status, string lucidAccountId, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionLucidImportModel>>("central/SubscriptionLucidImport/SubscriptionLucidImportGetAllQuery", new { CustomerId = customerId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, LucidAccountId = lucidAccountId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Adding sends the id with a null body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionLucidImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionLucidImportModel>("central/SubscriptionLucidImport/SubscriptionLucidImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The eTag is paired with the id in the identity, and the rerun request is the body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionLucidImportModel>> RerunAsync(string id, string eTag, SubscriptionLucidImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionLucidImportModel>("central/SubscriptionLucidImport/SubscriptionLucidImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
