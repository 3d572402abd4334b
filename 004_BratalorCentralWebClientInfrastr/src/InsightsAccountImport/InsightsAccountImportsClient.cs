/*
 * Wraps the host's insights account import handlers as async calls that post to routes under
 * central/InsightsAccountImport and return typed SwaggerResponse results. The two reads post
 * anonymous objects directly. The two writes go through Command with an Id key, plus ETag for a
 * rerun. The constructor only passes the HttpClient to the base class, so the calls share no other
 * state.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.InsightsAccountImport
{
    /// <summary>
    /// The HTTP calls of InsightsAccountImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class InsightsAccountImportsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; no other state is kept.
        /// </summary>
        public InsightsAccountImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Posts only the Id field to the get-by-id query route.
        /// </summary>
        public Task<SwaggerResponse<InsightsAccountImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InsightsAccountImportModel>("central/InsightsAccountImport/InsightsAccountImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Every filter is optional and goes into the body as given. Status is a single string and
        /// is not passed through Split, unlike the orchestration clients' statuses. Paging goes
        /// under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<InsightsAccountImportModel>>> GetAllAsync(string customerId, string subscriptionId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<InsightsAccountImportModel>>("central/InsightsAccountImport/InsightsAccountImportGetAllQuery", new { CustomerId = customerId, SubscriptionId = subscriptionId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The request part of Command is null, so an add carries nothing but the Id key.
        /// </summary>
        public Task<SwaggerResponse<InsightsAccountImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InsightsAccountImportModel>("central/InsightsAccountImport/InsightsAccountImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// A rerun needs the current ETag along with the Id, plus the rerun request body.
        /// </summary>
        public Task<SwaggerResponse<InsightsAccountImportModel>> RerunAsync(string id, string eTag, InsightsAccountImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<InsightsAccountImportModel>("central/InsightsAccountImport/InsightsAccountImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
