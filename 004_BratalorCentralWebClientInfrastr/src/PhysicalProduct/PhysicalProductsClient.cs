/*
 * Turns the central host's physical product routes into typed calls. It covers reads (plain, with
 * details, expanded, cached), Chargify component listing, add and change, image upload and
 * removal, and a cache refresh. Each method is one POST through the inherited PostAsync. Queries
 * send their filters directly, and commands go through the inherited Command helper, taking Id and
 * ETag in one object and the request in the other. The product commands, apart from AddAsync,
 * carry an ETag beside the id, so callers need both values before changing a product or its
 * images.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Component.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PhysicalProduct
{
    /// <summary>
    /// The HTTP calls of PhysicalProductWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PhysicalProductsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is passed to the base class, which issues every request below.
        /// </summary>
        public PhysicalProductsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Sends the id as the sole body property without checking it here.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Three nullable flags sit at the top level; the paging values go under PageParameters.
        /// Null flags are sent as they are.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PhysicalProductModel>>> GetAllAsync(bool? archived, bool? paged, bool? internalOnly, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PhysicalProductModel>>("central/PhysicalProduct/PhysicalProductGetAllQuery", new { Archived = archived, Paged = paged, InternalOnly = internalOnly, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// currency is sent beside the id, and the expanded-details model comes back.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductWithExpandedDetailsModel>> GetByIdWithExpandedDetailsAsync(string id, string currency, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductWithExpandedDetailsModel>("central/PhysicalProduct/PhysicalProductGetByIdWithExpandedDetailsQuery", new { Id = id, Currency = currency }, cancellationToken);

        /// <summary>
        /// Unlike the equivalent queries in the profile and employee clients, this body is not
        /// wrapped under Query. Filters and PageParameters sit directly at the top level.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PhysicalProductWithDetailsModel>>> GetAllWithDetailsAsync(bool? archived, string currency, bool? paged, bool? internalOnly, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PhysicalProductWithDetailsModel>>("central/PhysicalProduct/PhysicalProductGetAllWithDetailsQuery", new { Archived = archived, Currency = currency, Paged = paged, InternalOnly = internalOnly, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Same body as GetByIdWithExpandedDetailsAsync, posted to the cache route instead.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductWithExpandedDetailsModel>> GetByIdWithExpandedDetailsFromCacheAsync(string id, string currency, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductWithExpandedDetailsModel>("central/PhysicalProduct/PhysicalProductGetByIdWithExpandedDetailsFromCacheQuery", new { Id = id, Currency = currency }, cancellationToken);

        /// <summary>
        /// Unlike GetAllWithDetailsAsync, this returns IEnumerable and takes no paging values. It
        /// adds a softwareProductId filter and drops paged.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<PhysicalProductWithDetailsModel>>> GetAllWithDetailsFromCacheAsync(bool? archived, string currency, string softwareProductId, bool? internalOnly, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<PhysicalProductWithDetailsModel>>("central/PhysicalProduct/PhysicalProductGetAllWithDetailsFromCacheQuery", new { Archived = archived, Currency = currency, SoftwareProductId = softwareProductId, InternalOnly = internalOnly }, cancellationToken);

        /// <summary>
        /// Returns ComponentModel from the Chargify domain rather than a product model.
        /// onlyUnmapped is its single filter.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ComponentModel>>> GetAllChargifyComponentsAsync(bool? onlyUnmapped, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ComponentModel>>("central/PhysicalProduct/PhysicalProductGetAllCharifyComponentsQuery", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);

        /// <summary>
        /// The caller chooses the new product's id, which goes to Command together with the
        /// request.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> AddAsync(string id, PhysicalProductAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// ETag sits in the same object as Id, while the change request forms the other argument to
        /// Command.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> ChangeAsync(string id, string eTag, PhysicalProductChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// The FileParameter passes through the inherited File helper and goes under a File
        /// property, not as the raw parameter.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> UploadImageAsync(string id, string eTag, FileParameter file, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductUploadImageRequest", Command(new { Id = id, ETag = eTag }, new { File = File(file) }), cancellationToken);

        /// <summary>
        /// Builds the same body shape as UploadImageAsync and differs only in its route.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> UploadAdditionalImageAsync(string id, string eTag, FileParameter file, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductUploadAdditionalImageRequest", Command(new { Id = id, ETag = eTag }, new { File = File(file) }), cancellationToken);

        /// <summary>
        /// Removing the main image needs no body, so Command gets null as its second argument.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> RemoveImageAsync(string id, string eTag, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductRemoveImageRequest", Command(new { Id = id, ETag = eTag }, null), cancellationToken);

        /// <summary>
        /// additionalImageIndex is an int, so it is always sent. It goes in the request object, not
        /// with Id and ETag.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductModel>> RemoveAdditionalImageAsync(string id, int additionalImageIndex, string eTag, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductModel>("central/PhysicalProduct/PhysicalProductRemoveAdditionalImageRequest", Command(new { Id = id, ETag = eTag }, new { AdditionalImageIndex = additionalImageIndex }), cancellationToken);

        /// <summary>
        /// Command gets null for both arguments, so no identifier or body data is sent. It returns
        /// a plain Task with no model.
        /// </summary>
        public Task RefreshCacheForGetAllWithDetailsAsync(CancellationToken cancellationToken = default) =>
            PostAsync("central/PhysicalProduct/PhysicalProductRefreshCacheForGetAllWithDetailsRequest", Command(null, null), cancellationToken);
    }
}
