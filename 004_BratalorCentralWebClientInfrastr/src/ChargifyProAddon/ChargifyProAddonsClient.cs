/*
 * Wraps the ChargifyProAddon handlers of the central service as typed calls. Each method
 * serializes an anonymous body and posts it to its route through the base's PostAsync. A
 * non-success answer surfaces as ApiException rather than as a returned response. Reads send query
 * fields directly, and the add and change calls wrap an identifier and a request with Command.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyProAddon
{
    /// <summary>
    /// The HTTP calls of ChargifyProAddonWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyProAddonsClient : CentralApiClient
    {
        /// <summary>
        /// The routes are relative, so the HttpClient passed here needs a BaseAddress; the base
        /// keeps it for every call.
        /// </summary>
        public ChargifyProAddonsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body is {Id}. An empty answer body leaves Result null instead of failing
        /// deserialization.
        /// </summary>
        public Task<SwaggerResponse<ChargifyProAddonModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyProAddonModel>("central/ChargifyProAddon/ChargifyProAddonGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The paging values go nested in PageParameters, next to the Archived and SearchText
        /// filters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyProAddonModel>>> GetAllAsync(bool? archived, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyProAddonModel>>("central/ChargifyProAddon/ChargifyProAddonGetAllQuery", new { Archived = archived, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The answer is read as the Pro web client's ProductAddonResponse list, and OnlyUnmapped
        /// is the one field of the body.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ProductAddonResponse>>> GetAllProProductAddonsAsync(bool onlyUnmapped, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ProductAddonResponse>>("central/ChargifyProAddon/ChargifyProAddonGetAllProProductAddons", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);

        /// <summary>
        /// The body has the shape {identifier: {Id}, request: ...}.
        /// </summary>
        public Task<SwaggerResponse<ChargifyProAddonModel>> AddAsync(string id, ChargifyProAddonAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyProAddonModel>("central/ChargifyProAddon/ChargifyProAddonAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The ETag is sent in the identifier beside Id, separate from the change request.
        /// </summary>
        public Task<SwaggerResponse<ChargifyProAddonModel>> ChangeAsync(string id, string eTag, ChargifyProAddonChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyProAddonModel>("central/ChargifyProAddon/ChargifyProAddonChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
