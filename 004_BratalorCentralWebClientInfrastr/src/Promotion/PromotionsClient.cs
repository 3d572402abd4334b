/*
 * Wraps the central host's promotion routes as typed calls for reading (plain, with details,
 * cached), creating and changing promotions. Each is one POST through the inherited PostAsync on
 * the HttpClient from the constructor. Changes need the id and an ETag, while creates pass null to
 * Command for the identifying values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.Promotion
{
    /// <summary>
    /// The HTTP calls of PromotionWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PromotionsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base class unchanged.
        /// </summary>
        public PromotionsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is the only body property and is not checked here.
        /// </summary>
        public Task<SwaggerResponse<PromotionModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PromotionModel>("central/Promotion/PromotionGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// archived and active are nullable flags sent at the top level; maxItemCount and
        /// continuationToken go under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PromotionModel>>> GetAllAsync(bool? archived, bool? active, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PromotionModel>>("central/Promotion/PromotionGetAllQuery", new { Archived = archived, Active = active, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Sends the same body as GetByIdAsync but asks for the with-details model.
        /// </summary>
        public Task<SwaggerResponse<PromotionWithDetailsModel>> GetByIdWithDetailsAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PromotionWithDetailsModel>("central/Promotion/PromotionGetByIdWithDetailsQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Sends the same body as GetByIdWithDetailsAsync, to the cache route.
        /// </summary>
        public Task<SwaggerResponse<PromotionWithDetailsModel>> GetByIdWithDetailsFromCacheAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PromotionWithDetailsModel>("central/Promotion/PromotionGetByIdWithDetailsFromCacheQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Command gets null for the identifying values, so the caller does not pick the id.
        /// </summary>
        public Task<SwaggerResponse<PromotionModel>> CreateAsync(PromotionCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PromotionModel>("central/Promotion/PromotionCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// Id and ETag go together as Command's first argument, with the change request as the
        /// second.
        /// </summary>
        public Task<SwaggerResponse<PromotionModel>> ChangeAsync(string id, string eTag, PromotionChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PromotionModel>("central/Promotion/PromotionChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
