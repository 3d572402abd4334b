/*
 * Turns the central service's ChargifyLucidDistributor handlers into typed HTTP calls. Each method
 * posts a JSON body to a fixed relative route through the inherited PostAsync and gets back the
 * deserialized answer along with its status and headers. Lookups send plain query fields, while
 * add, change and the metafield update send an {identifier, request} pair built by Command. No
 * state lives here beyond what the base class holds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyLucidDistributors
{
    /// <summary>
    /// The HTTP calls of ChargifyLucidDistributorsWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyLucidDistributorsClient : CentralApiClient
    {
        /// <summary>
        /// The base stores this HttpClient and sends every call through it; because the routes are
        /// relative, it needs a BaseAddress.
        /// </summary>
        public ChargifyLucidDistributorsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is sent as {Id}. If the host answers with a non-success status, the base throws
        /// ApiException instead of returning.
        /// </summary>
        public Task<SwaggerResponse<ChargifyLucidDistributorModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyLucidDistributorModel>("central/ChargifyLucidDistributor/ChargifyLucidDistributorGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The filters sit at the top level and the paging values under PageParameters. For
        /// example, archived false, search "x" and 20 give {Archived: false, SearchText: "x",
        /// PageParameters: {MaxItemCount: 20, ContinuationToken: ...}}.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyLucidDistributorModel>>> GetAllAsync(bool? archived, string? searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyLucidDistributorModel>>("central/ChargifyLucidDistributor/ChargifyLucidDistributorGetAllQuery", new { Archived = archived, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Command places {Id} in the identifier and the add request beside it, so the two are
        /// serialized as separate parts.
        /// </summary>
        public Task<SwaggerResponse<ChargifyLucidDistributorModel>> AddAsync(string id, ChargifyLucidDistributorAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyLucidDistributorModel>("central/ChargifyLucidDistributor/ChargifyLucidDistributorAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id and ETag travel together in the identifier, and the change request goes as the second
        /// part.
        /// </summary>
        public Task<SwaggerResponse<ChargifyLucidDistributorModel>> ChangeAsync(string id, string eTag, ChargifyLucidDistributorChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyLucidDistributorModel>("central/ChargifyLucidDistributor/ChargifyLucidDistributorChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// No identifier or request is needed, so the command is built from two nulls.
        /// </summary>
        public Task<SwaggerResponse<MetafieldModel>> UpdateChargifyMetafieldAsync(CancellationToken cancellationToken = default) =>
            PostAsync<MetafieldModel>("central/ChargifyLucidDistributor/ChargifyLucidDistributorUpdateChargifyMetafieldRequest", Command(null, null), cancellationToken);

        /// <summary>
        /// The answer is read as a collection of the Lucid domain's DistributorModel, and the body
        /// carries OnlyUnmapped as its only field.
        /// </summary>
        public Task<SwaggerResponse<ICollection<DistributorModel>>> GetAllLucidDistributorsAsync(bool onlyUnmapped, string argument2, string argument3, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<DistributorModel>>("central/ChargifyLucidDistributor/ChargifyLucidDistributorGetAllLucidDistributors", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);
    }
}
