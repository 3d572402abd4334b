/*
 * Gives typed calls for Chargify Compass2 product records: fetch one, list them by archived state
 * and search text, list the Compass2 products, add or change a record, and push the Chargify
 * metafield. Each call posts to central/ChargifyCompass2Product/ plus a handler name through
 * PostAsync. Reads send anonymous objects with paging under PageParameters. Writes go through
 * Command, where adding sends only an id and changing also sends the eTag. The product list
 * returns ProductResponse from the Compass product models.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Compass.WebClient.Domain.Product.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyCompass2Product
{
    /// <summary>
    /// The HTTP calls of ChargifyCompass2ProductWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyCompass2ProductsClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient, which sends every request below.
        /// </summary>
        public ChargifyCompass2ProductsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<ChargifyCompass2ProductModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyCompass2ProductModel>("central/ChargifyCompass2Product/ChargifyCompass2ProductGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Only archived and searchText filter here; there is no professional flag as in the
        /// balance products client.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyCompass2ProductModel>>> GetAllAsync(bool? archived, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyCompass2ProductModel>>("central/ChargifyCompass2Product/ChargifyCompass2ProductGetAllQuery", new { Archived = archived, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// onlyUnmapped is a plain bool and is always sent. The result is an IEnumerable of the
        /// Compass ProductResponse type.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ProductResponse>>> GetAllCompass2ProductsAsync(bool onlyUnmapped, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ProductResponse>>("central/ChargifyCompass2Product/ChargifyCompass2ProductGetAllCompass2Products", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);

        /// <summary>
        /// Adding sends the caller's id with no eTag.
        /// </summary>
        public Task<SwaggerResponse<ChargifyCompass2ProductModel>> AddAsync(string id, ChargifyCompass2ProductAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyCompass2ProductModel>("central/ChargifyCompass2Product/ChargifyCompass2ProductAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The eTag travels with the id in the identity part of the command.
        /// </summary>
        public Task<SwaggerResponse<ChargifyCompass2ProductModel>> ChangeAsync(string id, string eTag, ChargifyCompass2ProductChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyCompass2ProductModel>("central/ChargifyCompass2Product/ChargifyCompass2ProductChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Takes no arguments: both parts of the command are null, and the reply is a
        /// MetafieldModel.
        /// </summary>
        public Task<SwaggerResponse<MetafieldModel>> UpdateChargifyMetafieldAsync(CancellationToken cancellationToken = default) =>
            PostAsync<MetafieldModel>("central/ChargifyCompass2Product/ChargifyCompass2ProductUpdateChargifyMetafieldRequest", Command(null, null), cancellationToken);
    }
}
