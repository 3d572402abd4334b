/*
 * Reads and changes the central host's physical product categories through typed POST calls on the
 * inherited PostAsync. The categories are handled as a single model without an id. Reads take
 * either no arguments or a version number, and the change carries only an ETag with its request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.PhysicalProductCategories
{
    /// <summary>
    /// The HTTP calls of PhysicalProductCategoriesWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PhysicalProductCategoriesClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base class unchanged.
        /// </summary>
        public PhysicalProductCategoriesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// An empty anonymous object is posted, because this query takes no filters at all.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductCategoriesModel>> GetAsync(CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductCategoriesModel>("central/PhysicalProductCategories/PhysicalProductCategoriesGetQuery", new { }, cancellationToken);

        /// <summary>
        /// Same empty body as GetAsync, sent to the cache route.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductCategoriesModel>> GetFromCacheAsync(CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductCategoriesModel>("central/PhysicalProductCategories/PhysicalProductCategoriesGetFromCacheQuery", new { }, cancellationToken);

        /// <summary>
        /// version is a non-nullable int, so a value is always sent.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductCategoriesModel>> GetByVersionAsync(int version, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductCategoriesModel>("central/PhysicalProductCategories/PhysicalProductCategoriesGetByVersionQuery", new { Version = version }, cancellationToken);

        /// <summary>
        /// No Id goes to Command, matching the id-free queries above; only ETag identifies what is
        /// being changed.
        /// </summary>
        public Task<SwaggerResponse<PhysicalProductCategoriesModel>> ChangeAsync(string eTag, PhysicalProductCategoriesChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PhysicalProductCategoriesModel>("central/PhysicalProductCategories/PhysicalProductCategoriesChangeRequest", Command(new { ETag = eTag }, request), cancellationToken);
    }
}
