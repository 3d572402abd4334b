/*
 * Gives typed calls for Chargify Compass5 product records: fetch one, list them by archived state
 * and search text, list products, add or change a record, and push the Chargify metafield. Each
 * call posts to central/ChargifyCompass5Product/ plus a handler name through PostAsync. Reads send
 * anonymous objects with paging under PageParameters. Writes go through Command, where adding
 * sends only an id and changing also sends the eTag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyCompass5Product
{
    /// <summary>
    /// The HTTP calls of ChargifyCompass5ProductWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyCompass5ProductsClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient, which sends every request below.
        /// </summary>
        public ChargifyCompass5ProductsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<ChargifyCompass5ProductModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyCompass5ProductModel>("central/ChargifyCompass5Product/ChargifyCompass5ProductGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Only archived and searchText filter here, beside the usual MaxItemCount and
        /// ContinuationToken paging pair.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyCompass5ProductModel>>> GetAllAsync(bool? archived, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyCompass5ProductModel>>("central/ChargifyCompass5Product/ChargifyCompass5ProductGetAllQuery", new { Archived = archived, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Although the route is under ChargifyCompass5Product, the call is named for Pro products.
        /// Its result uses the ProductResponse type from the Pro product models, the same one the
        /// balance products client imports.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ProductResponse>>> GetAllProProductsAsync(bool onlyUnmapped, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ProductResponse>>("central/ChargifyCompass5Product/ChargifyCompass5ProductGetAllProProducts", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);

        /// <summary>
        /// Adding sends the caller's id with no eTag.
        /// </summary>
        public Task<SwaggerResponse<ChargifyCompass5ProductModel>> AddAsync(string id, ChargifyCompass5ProductAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyCompass5ProductModel>("central/ChargifyCompass5Product/ChargifyCompass5ProductAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The eTag travels with the id in the identity part of the command.
        /// </summary>
        public Task<SwaggerResponse<ChargifyCompass5ProductModel>> ChangeAsync(string id, string eTag, ChargifyCompass5ProductChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyCompass5ProductModel>("central/ChargifyCompass5Product/ChargifyCompass5ProductChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Takes no arguments: both parts of the command are null, and the reply is a
        /// MetafieldModel.
        /// </summary>
        public Task<SwaggerResponse<MetafieldModel>> UpdateChargifyMetafieldAsync(CancellationToken cancellationToken = default) =>
            PostAsync<MetafieldModel>("central/ChargifyCompass5Product/ChargifyCompass5ProductUpdateChargifyMetafieldRequest", Command(null, null), cancellationToken);
    }
}
