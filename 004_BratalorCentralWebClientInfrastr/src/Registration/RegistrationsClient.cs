/*
 * Wraps the registration routes of the central host as typed async calls, each one POST made
 * through the PostAsync helper inherited from CentralApiClient. Queries send an anonymous object
 * whose property names become the JSON fields. List queries nest paging under PageParameters with
 * MaxItemCount and ContinuationToken. Commands pass PostAsync the result of Command, giving it an
 * identity object (Id and ETag, or null on create) and the typed request (or null when the command
 * has no data). Most calls return a SwaggerResponse of the registration model, but the
 * copy-to-subscription call returns a bare Task. The class adds no fields of its own, and its
 * calls need no set order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using Bratalor.Central.WebClient.Domain.Registration.Commands.Requests;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Runtime.Serialization.Json;
using Bratalor.Central.Cloud.Domain.Registration;
using Newtonsoft.Json;
using System.Security.Authentication;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.WebClient.Infrastructure.Registration
{
    /// <summary>
    /// The HTTP calls of RegistrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class RegistrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes straight to CentralApiClient. Every route below is a relative path
        /// with no leading slash, so where the calls land depends on how that client is set up.
        /// </summary>
        public RegistrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Sends Id alone, and a null id is put into the body as it is, with no check here.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The filters placed in the body keep their PascalCase names, and nulls pass through
        /// unchanged, so the serializer and the host decide how an absent filter is treated. Paging
        /// is nested: maxItemCount 50 with a null continuationToken gives PageParameters {
        /// MaxItemCount = 50, ContinuationToken = null }.
        /// </summary>
        public Task<SwaggerResponse<ICollection<RegistrationModel>>> GetAllAsync(DateTime? createdOnOrAfter, DateTime? createdBefore, string argument3, string argument4, bool? completed, string searchText, string processInfoStatus, string userId, string email, bool? hasReferral, bool? hasPaymentTokenError, bool? hasReferralCustomerId, bool? hasReferralCode, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<RegistrationModel>>("central/Registration/RegistrationGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, Completed = completed, SearchText = searchText, ProcessInfoStatus = processInfoStatus, UserId = userId, Email = email, HasReferral = hasReferral, HasPaymentTokenError = hasPaymentTokenError, HasReferralCustomerId = hasReferralCustomerId, HasReferralCode = hasReferralCode, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The body is flat, with Id, OrderReversed and PageParameters at the top level, unlike
        /// GetAllEventsWithDetailsAsync.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AggregateEventModel>>> GetAllEventsAsync(string id, bool? orderReversed, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AggregateEventModel>>("central/Registration/RegistrationGetAllEventsQuery", new { Id = id, OrderReversed = orderReversed, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The same fields are wrapped one level deeper in a Query property, so the JSON reads {
        /// Query: { Id, OrderReversed, PageParameters } }. Flattening it to match GetAllEventsAsync
        /// would change what this route receives.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AggregateEventWithDetailsModel>>> GetAllEventsWithDetailsAsync(string id, bool? orderReversed, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AggregateEventWithDetailsModel>>("central/Registration/RegistrationGetAllEventsWithDetailsQuery", new { Query = new { Id = id, OrderReversed = orderReversed, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        /// <summary>
        /// Sends only the email, and the answer is a RegistrationEmailAvailableModel rather than a
        /// registration.
        /// </summary>
        public Task<SwaggerResponse<RegistrationEmailAvailableModel>> GetEmailAvailableAsync(string email, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationEmailAvailableModel>("central/Registration/RegistrationGetEmailAvailableQuery", new { Email = email }, cancellationToken);

        /// <summary>
        /// No registration exists yet, so Command gets null in place of the Id and ETag object and
        /// only the request carries data.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> CreateAsync(RegistrationCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// Has the same body shape as CreateAsync but posts to the preview route, and it also comes
        /// back as a RegistrationModel.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> CreatePreviewAsync(RegistrationCreatePreviewRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationCreatePreviewRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// From here on, each change command pairs the target's Id with the eTag the caller holds.
        /// Command receives that pair first and the request second.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> ChangeCurrencyAsync(string id, string eTag, RegistrationChangeCurrencyRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeCurrencyRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangeItemsAsync(string id, string eTag, RegistrationChangeItemsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeItemsRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangeUserIdAsync(string id, string eTag, RegistrationChangeUserIdRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeUserIdRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangeCustomerAsync(string id, string eTag, RegistrationChangeCustomerRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeCustomerRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangeShippingAsync(string id, string eTag, RegistrationChangeShippingRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeShippingRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ProcessAsync(string id, string eTag, RegistrationProcessRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationProcessRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Carries no request data: Command gets null as its second argument, so only Id and ETag
        /// say what to refresh.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> RefreshPricesAsync(string id, string eTag, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationRefreshPricesRequest", Command(new { Id = id, ETag = eTag }, null), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangePlanAsync(string id, string eTag, RegistrationChangePlanRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangePlanRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangePasswordAsync(string id, string eTag, RegistrationChangePasswordRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangePasswordRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Takes a RegistrationAgreeToAgreementForControllerRequest but posts to the
        /// RegistrationAgreeToAgreementRequest route.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> AgreeToAgreementAsync(string id, string eTag, RegistrationAgreeToAgreementForControllerRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationAgreeToAgreementRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangeReferralAsync(string id, string eTag, RegistrationChangeReferralRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeReferralRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Like RefreshPricesAsync, it passes null as the request, so the body holds nothing beyond
        /// Id and ETag.
        /// </summary>
        public Task<SwaggerResponse<RegistrationModel>> RemoveReferralAsync(string id, string eTag, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationRemoveReferralRequest", Command(new { Id = id, ETag = eTag }, null), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangeReferralWithReferralCodeAsync(string id, string eTag, RegistrationChangeReferralWithReferralCodeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangeReferralWithReferralCodeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Differs from the other commands in two ways. The identity object has Id but no ETag, and
        /// the non-generic PostAsync is used, so the caller gets back a bare Task with no model or
        /// SwaggerResponse to read.
        /// </summary>
        public Task CopyReferralToSubscriptionAsync(string id, RegistrationCopyReferralToSubscriptionRequest request, CancellationToken cancellationToken = default) =>
            PostAsync("central/Registration/RegistrationCopyReferralToSubscriptionRequest", Command(new { Id = id }, request), cancellationToken);

        public Task<SwaggerResponse<RegistrationModel>> ChangePaymentTokenErrorAsync(string id, string eTag, RegistrationChangePaymentTokenErrorRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<RegistrationModel>("central/Registration/RegistrationChangePaymentTokenErrorRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
