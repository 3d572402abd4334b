/*
 * Covers the Compass import records under central/SubscriptionCompassImport: fetching one, listing
 * them with filters and paging, adding one and rerunning one. Reads send a flat anonymous body.
 * Add and rerun go through Command, with the identity first and the body second. Rerun also puts
 * the eTag into the identity next to the id.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionCompassImport
{
    /// <summary>
    /// The HTTP calls of SubscriptionCompassImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionCompassImportsClient : CentralApiClient
    {
        public SubscriptionCompassImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is declared nullable, and a null is put into the body as is.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionCompassImportModel>> GetByIdAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionCompassImportModel>("central/SubscriptionCompassImport/SubscriptionCompassImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Filters are sent as given. maxItemCount and continuationToken are nested under
        /// PageParameters, so a first page with 20 items sends MaxItemCount 20 and
        /// ContinuationToken null.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionCompassImportModel>>> GetAllAsync(string? customerId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string? compassAccountId, string? searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionCompassImportModel>>("central/SubscriptionCompassImport/SubscriptionCompassImportGetAllQuery", new { CustomerId = customerId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, CompassAccountId = compassAccountId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Adding sends the id as identity and a null body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionCompassImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionCompassImportModel>("central/SubscriptionCompassImport/SubscriptionCompassImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The eTag rides in Command's first argument with the id, and the rerun request is the
        /// body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionCompassImportModel>> RerunAsync(string id, string eTag, SubscriptionCompassImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionCompassImportModel>("central/SubscriptionCompassImport/SubscriptionCompassImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
