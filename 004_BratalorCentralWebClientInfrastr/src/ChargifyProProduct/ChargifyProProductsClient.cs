/*
 * Maps the central service's ChargifyProProduct handlers onto typed HTTP calls. Every method hands
 * a route and an anonymous body to the inherited PostAsync, which serializes the body, posts it,
 * and deserializes the answer into SwaggerResponse.Result. Query calls put their fields straight
 * into the body, while the add and change calls pair an identifier with a request through Command.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Pro.WebClient.Domain.Product.Models;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyProProduct
{
    /// <summary>
    /// The HTTP calls of ChargifyProProductWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyProProductsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is kept by the base; it must have a BaseAddress, because every route here
        /// is relative.
        /// </summary>
        public ChargifyProProductsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body is just {Id}. A non-success status makes the base throw ApiException before
        /// anything is returned.
        /// </summary>
        public Task<SwaggerResponse<ChargifyProProductModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyProProductModel>("central/ChargifyProProduct/ChargifyProProductGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The filters stay at the top level, and the paging values go under a nested
        /// PageParameters object.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyProProductModel>>> GetAllAsync(bool? archived, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyProProductModel>>("central/ChargifyProProduct/ChargifyProProductGetAllQuery", new { Archived = archived, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The answer is deserialized into the Pro web client's ProductResponse list, with
        /// OnlyUnmapped as the body's single field.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ProductResponse>>> GetAllProProductsAsync(bool onlyUnmapped, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ProductResponse>>("central/ChargifyProProduct/ChargifyProProductGetAllProProducts", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);

        /// <summary>
        /// Command turns the id and the request into {identifier: {Id}, request: ...}.
        /// </summary>
        public Task<SwaggerResponse<ChargifyProProductModel>> AddAsync(string id, ChargifyProProductAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyProProductModel>("central/ChargifyProProduct/ChargifyProProductAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id and ETag are grouped as the identifier, and the change request follows as the second
        /// part.
        /// </summary>
        public Task<SwaggerResponse<ChargifyProProductModel>> ChangeAsync(string id, string eTag, ChargifyProProductChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyProProductModel>("central/ChargifyProProduct/ChargifyProProductChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
