/*
 * Turns each administrator call into a POST through PostAsync, to a route made of
 * central/Administrator/ and the handler's type name. Queries send an anonymous object holding
 * their fields. Paged queries nest MaxItemCount and ContinuationToken under PageParameters, so a
 * caller passes back the returned continuation token to get the next page. Commands are built by
 * Command from an identity part and the request. Every method returns PostAsync's task directly
 * and does not await it, so errors surface when the caller awaits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Administrator.Commands;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using System.Net.Http;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.WebClient.Infrastructure.Administrator
{
    /// <summary>
    /// The HTTP calls of AdministratorWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class AdministratorsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes straight to the CentralApiClient constructor, and every call below
        /// is sent through it.
        /// </summary>
        public AdministratorsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds only Id; a null id is sent as is and not checked here.
        /// </summary>
        public Task<SwaggerResponse<AdministratorModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<AdministratorModel>("central/Administrator/AdministratorGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// roles arrives as one string and goes through Split before sending. The other filters and
        /// the paging values are placed in the body exactly as given, nulls included.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AdministratorModel>>> GetAllAsync(bool? archived, string searchText, string roles, string userId, string email, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AdministratorModel>>("central/Administrator/AdministratorGetAllQuery", new { Archived = archived, SearchText = searchText, Roles = Split(roles), UserId = userId, Email = email, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Sends an empty object, so the request names no administrator at all.
        /// </summary>
        public Task<SwaggerResponse<AdministratorModel>> GetByCurrentUserAsync(CancellationToken cancellationToken = default) =>
            PostAsync<AdministratorModel>("central/Administrator/AdministratorGetByCurrentUserQuery", new { }, cancellationToken);

        /// <summary>
        /// orderReversed is nullable and sent as given, beside the same PageParameters shape as
        /// GetAllAsync.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AggregateEventModel>>> GetAllEventsAsync(string id, bool? orderReversed, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AggregateEventModel>>("central/Administrator/AdministratorGetAllEventsQuery", new { Id = id, OrderReversed = orderReversed, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Unlike GetAllEventsAsync, the id, order and paging fields are nested one level down
        /// under a Query property.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AggregateEventWithDetailsModel>>> GetAllEventsWithDetailsAsync(string id, bool? orderReversed, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AggregateEventWithDetailsModel>>("central/Administrator/AdministratorGetAllEventsWithDetailsQuery", new { Query = new { Id = id, OrderReversed = orderReversed, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        /// <summary>
        /// Passes null as the identity part, so the command carries only the create request.
        /// </summary>
        public Task<SwaggerResponse<AdministratorModel>> CreateAsync(AdministratorCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<AdministratorModel>("central/Administrator/AdministratorCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// Both id and eTag go into the identity part passed to Command, alongside the change
        /// request.
        /// </summary>
        public Task<SwaggerResponse<AdministratorModel>> ChangeAsync(string id, string eTag, AdministratorChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<AdministratorModel>("central/Administrator/AdministratorChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
