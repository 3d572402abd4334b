/*
 * Maps the central host's payment profile routes to typed calls for reading, creating and removing
 * profiles. Every call is a POST made through the inherited PostAsync on the HttpClient given to
 * the constructor. The two list queries take the same filters but shape their bodies differently.
 * RemoveAsync uses the non-generic PostAsync and hands back no model.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentProfile
{
    /// <summary>
    /// The HTTP calls of PaymentProfileWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PaymentProfilesClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base class unchanged.
        /// </summary>
        public PaymentProfilesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is the body's only property; nothing here checks it first.
        /// </summary>
        public Task<SwaggerResponse<PaymentProfileModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentProfileModel>("central/PaymentProfile/PaymentProfileGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Command receives null for the identifying values, so the id of the new profile is not
        /// chosen by the caller.
        /// </summary>
        public Task<SwaggerResponse<PaymentProfileModel>> CreateAsync(PaymentProfileCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentProfileModel>("central/PaymentProfile/PaymentProfileCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// Filters go at the top level, with maxItemCount and continuationToken nested under
        /// PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PaymentProfileModel>>> GetAllAsync(bool? paged, string customerId, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PaymentProfileModel>>("central/PaymentProfile/PaymentProfileGetAllQuery", new { Paged = paged, CustomerId = customerId, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The parameters match GetAllAsync, but the whole filter object is wrapped under a Query
        /// property. A change to either method's body must keep its own shape rather than copy the
        /// other's.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PaymentProfileWithDetailsModel>>> GetAllWithDetailsAsync(bool? paged, string customerId, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PaymentProfileWithDetailsModel>>("central/PaymentProfile/PaymentProfileGetAllWithDetailsQuery", new { Query = new { Paged = paged, CustomerId = customerId, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        /// <summary>
        /// Returns a plain Task, so callers get no profile back. The body holds only the id and a
        /// null request.
        /// </summary>
        public Task RemoveAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync("central/PaymentProfile/PaymentProfileRemoveRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
