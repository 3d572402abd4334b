/*
 * Gives typed calls for Chargify balance product records: fetch one, list them with filters and
 * paging, list the Pro products, add or change a record, and push the Chargify metafield. Each
 * call posts to central/ChargifyBalanceProduct/ plus a handler name through PostAsync. Reads send
 * their fields as anonymous objects. Writes go through Command, where adding sends only an id and
 * changing also sends the eTag. The Pro product list and the metafield update return types from
 * other domains, ProductResponse and MetafieldModel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyBalanceProduct
{
    /// <summary>
    /// The HTTP calls of ChargifyBalanceProductWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyBalanceProductsClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient, which sends every request below.
        /// </summary>
        public ChargifyBalanceProductsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<ChargifyBalanceProductModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyBalanceProductModel>("central/ChargifyBalanceProduct/ChargifyBalanceProductGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// archived and professional are nullable filters sent as given; paging values sit under
        /// PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyBalanceProductModel>>> GetAllAsync(bool? archived, string searchText, bool? professional, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyBalanceProductModel>>("central/ChargifyBalanceProduct/ChargifyBalanceProductGetAllQuery", new { Archived = archived, SearchText = searchText, Professional = professional, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// onlyUnmapped is a plain bool and is always sent. The result is an IEnumerable of Pro
        /// ProductResponse, not an ICollection of balance products.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ProductResponse>>> GetAllProProductsAsync(bool onlyUnmapped, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ProductResponse>>("central/ChargifyBalanceProduct/ChargifyBalanceProductGetAllProProducts", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);

        /// <summary>
        /// Adding sends the caller's id with no eTag.
        /// </summary>
        public Task<SwaggerResponse<ChargifyBalanceProductModel>> AddAsync(string id, ChargifyBalanceProductAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyBalanceProductModel>("central/ChargifyBalanceProduct/ChargifyBalanceProductAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The eTag travels with the id in the identity part of the command.
        /// </summary>
        public Task<SwaggerResponse<ChargifyBalanceProductModel>> ChangeAsync(string id, string eTag, ChargifyBalanceProductChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyBalanceProductModel>("central/ChargifyBalanceProduct/ChargifyBalanceProductChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Takes no arguments: both parts of the command are null, so the body names no product,
        /// and the reply is a MetafieldModel.
        /// </summary>
        public Task<SwaggerResponse<MetafieldModel>> UpdateChargifyMetafieldAsync(CancellationToken cancellationToken = default) =>
            PostAsync<MetafieldModel>("central/ChargifyBalanceProduct/ChargifyBalanceProductUpdateChargifyMetafieldRequest", Command(null, null), cancellationToken);
    }
}
