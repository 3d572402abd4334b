/*
 * Wraps the central host's software product queries in typed calls. Each method builds a small
 * anonymous object from its arguments and passes it to the inherited PostAsync with a fixed route
 * under central/SoftwareProduct. The generic type argument of each call names the model expected
 * back. The class holds no state of its own; the HttpClient given to the constructor goes straight
 * to the base class.
 */
using System.Net.Http;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.SoftwareProduct
{
    /// <summary>
    /// The HTTP calls of SoftwareProductWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SoftwareProductsClient : CentralApiClient
    {
        public SoftwareProductsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Id and currency travel in one body, so the same id asked for in two currencies means two
        /// separate requests with two results.
        /// </summary>
        public Task<SwaggerResponse<SoftwareProductModel>> GetByIdAsync(string id, string currency, CancellationToken cancellationToken = default) =>
            PostAsync<SoftwareProductModel>("central/SoftwareProduct/SoftwareProductGetByIdQuery", new { Id = id, Currency = currency }, cancellationToken);

        /// <summary>
        /// The body is the same as in GetByIdAsync; only the route differs. The caller chooses
        /// between the FromCache handler and the plain one by picking the method.
        /// </summary>
        public Task<SwaggerResponse<SoftwareProductModel>> GetByIdFromCacheAsync(string id, string currency, CancellationToken cancellationToken = default) =>
            PostAsync<SoftwareProductModel>("central/SoftwareProduct/SoftwareProductGetByIdFromCacheQuery", new { Id = id, Currency = currency }, cancellationToken);

        /// <summary>
        /// Only the currency is sent, so the host gets no filter beyond it and no paging values.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<SoftwareProductModel>>> GetAllAsync(string currency, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<SoftwareProductModel>>("central/SoftwareProduct/SoftwareProductGetAllQuery", new { Currency = currency }, cancellationToken);

        public Task<SwaggerResponse<IEnumerable<SoftwareProductModel>>> GetAllFromCacheAsync(string currency, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<SoftwareProductModel>>("central/SoftwareProduct/SoftwareProductGetAllFromCacheQuery", new { Currency = currency }, cancellationToken);

        /// <summary>
        /// The library queries send just the product id, with no currency, and expect
        /// SoftwareProductLibraryModel items back.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<SoftwareProductLibraryModel>>> GetAllLibrariesAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<SoftwareProductLibraryModel>>("central/SoftwareProduct/SoftwareProductGetAllLibrariesQuery", new { Id = id }, cancellationToken);

        public Task<SwaggerResponse<IEnumerable<SoftwareProductLibraryModel>>> GetAllLibrariesFromCacheAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<SoftwareProductLibraryModel>>("central/SoftwareProduct/SoftwareProductGetAllLibrariesFromCacheQuery", new { Id = id }, cancellationToken);
    }
}
