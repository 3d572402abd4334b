/*
 * Covers the Pro import records under central/SubscriptionProImport with the same four calls as
 * the other import clients. The single-item result is nullable, and the date filters are
 * DateTimeOffset. Add and rerun go through Command, with the rerun eTag placed beside the id.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionProImport
{
    /// <summary>
    /// The HTTP calls of SubscriptionProImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionProImportsClient : CentralApiClient
    {
        public SubscriptionProImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The result is declared nullable, so a missing record can come back as a null model.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionProImportModel?>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionProImportModel?>("central/SubscriptionProImport/SubscriptionProImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The body carries the date filters, status, proClinicId and searchText at the top level,
        /// with paging under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionProImportModel>>> GetAllAsync(string argument1, DateTimeOffset? createdOnOrAfter, DateTimeOffset? createdBefore, DateTimeOffset? modifiedOnOrAfter, DateTimeOffset? modifiedBefore, string status, string proClinicId, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionProImportModel>>("central/SubscriptionProImport/SubscriptionProImportGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, ProClinicId = proClinicId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The id is the identity and the body is null.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionProImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionProImportModel>("central/SubscriptionProImport/SubscriptionProImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The eTag goes with the id, and the rerun request forms the body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionProImportModel>> RerunAsync(string id, string eTag, SubscriptionProImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionProImportModel>("central/SubscriptionProImport/SubscriptionProImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
