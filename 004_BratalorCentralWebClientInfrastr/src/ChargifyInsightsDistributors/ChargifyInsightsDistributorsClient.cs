/*
 * Exposes the central service's ChargifyInsightsDistributor handlers as typed calls. Each method
 * builds an anonymous JSON body and passes it, with a fixed route, to the inherited PostAsync,
 * which sends it and deserializes the answer into the SwaggerResponse's Result. Queries send their
 * fields at the top level of the body, while add, change and the metafield update wrap an
 * identifier and a request through Command. The methods share only the base's HttpClient and
 * serializer settings, so they need no order of calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyInsightsDistributors
{
    /// <summary>
    /// The HTTP calls of ChargifyInsightsDistributorsWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChargifyInsightsDistributorsClient : CentralApiClient
    {
        /// <summary>
        /// Every route below is relative, so the HttpClient must have a BaseAddress; the base class
        /// keeps this one instance and uses it for every call.
        /// </summary>
        public ChargifyInsightsDistributorsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body is just {Id}. A non-success status throws ApiException inside the base, so a
        /// response that is returned always carries a success code, and its Result is null when the
        /// body is empty.
        /// </summary>
        public Task<SwaggerResponse<ChargifyInsightsDistributorModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyInsightsDistributorModel>("central/ChargifyInsightsDistributor/ChargifyInsightsDistributorGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The paging values are nested under PageParameters. For example, 50 and a null token
        /// serialize as PageParameters: {MaxItemCount: 50, ContinuationToken: null}. With the
        /// default settings, nulls are written rather than left out, so an unset archived flag goes
        /// as Archived: null.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ChargifyInsightsDistributorModel>>> GetAllAsync(bool? archived, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ChargifyInsightsDistributorModel>>("central/ChargifyInsightsDistributor/ChargifyInsightsDistributorGetAllQuery", new { Archived = archived, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The id goes in the identifier part, kept apart from the payload, so the body reads
        /// {identifier: {Id}, request: ...}.
        /// </summary>
        public Task<SwaggerResponse<ChargifyInsightsDistributorModel>> AddAsync(string id, ChargifyInsightsDistributorAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyInsightsDistributorModel>("central/ChargifyInsightsDistributor/ChargifyInsightsDistributorAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The ETag goes in the identifier next to Id, not inside the request object.
        /// </summary>
        public Task<SwaggerResponse<ChargifyInsightsDistributorModel>> ChangeAsync(string id, string eTag, ChargifyInsightsDistributorChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ChargifyInsightsDistributorModel>("central/ChargifyInsightsDistributor/ChargifyInsightsDistributorChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// This call takes no input. Both parts of the command are null, so with the default
        /// settings the body is {identifier: null, request: null}.
        /// </summary>
        public Task<SwaggerResponse<MetafieldModel>> UpdateChargifyMetafieldAsync(CancellationToken cancellationToken = default) =>
            PostAsync<MetafieldModel>("central/ChargifyInsightsDistributor/ChargifyInsightsDistributorUpdateChargifyMetafieldRequest", Command(null, null), cancellationToken);

        /// <summary>
        /// The answer is deserialized as a collection of the Insights domain's DistributorModel,
        /// not this area's mapping model, and the body has OnlyUnmapped as its single field.
        /// </summary>
        public Task<SwaggerResponse<ICollection<DistributorModel>>> GetAllInsightsDistributorsAsync(bool onlyUnmapped, string argument2, string argument3, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<DistributorModel>>("central/ChargifyInsightsDistributor/ChargifyInsightsDistributorGetAllInsightsDistributors", new { OnlyUnmapped = onlyUnmapped }, cancellationToken);
    }
}
