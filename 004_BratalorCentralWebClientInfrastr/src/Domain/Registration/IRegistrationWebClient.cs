/*
 * Declares the full registration contract. The reads fetch one registration, a paged set, its
 * aggregate events (plain or with details), and an email availability model. The commands create
 * or preview a registration; change its currency, items, user, customer, shipping, plan, password,
 * referral or payment token error; record the agreement; refresh prices; process it; and copy the
 * referral to a subscription. Every member is a HandleAsync overload resolved by the query type or
 * by the request type wrapped in the generic command. Every command except the referral copy
 * returns the registration model.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using Bratalor.Central.WebClient.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using System.Runtime.Serialization.Json;
using Bratalor.Central.Cloud.Domain.Registration;
using System.Security.Authentication;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.WebClient.Domain.Registration
{
    /// <summary>
    /// What RegistrationWebClient answers over HTTP.
    /// </summary>
    public interface IRegistrationWebClient
    {
        Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// This paged read has no default token, so callers must pass one.
        /// </summary>
        Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// The event reads return pages of the shared aggregate event models, not registration
        /// models.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(RegistrationGetAllEventsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RegistrationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a dedicated email availability model, not a registration or a plain bool.
        /// </summary>
        Task<RegistrationEmailAvailableModel> HandleAsync(RegistrationGetEmailAvailableQuery query, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreateRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreatePreviewRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCurrencyRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeItemsRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeUserIdRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCustomerRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeShippingRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationProcessRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRefreshPricesRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePlanRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePasswordRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the other requests, this one is the web client's own type, declared in this
        /// project. It has no members of its own and only implements the registration request
        /// interface, which lets it sit inside the generic registration command.
        /// </summary>
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationAgreeToAgreementForControllerRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRemoveReferralRequest> command, CancellationToken cancellationToken = default);

        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralWithReferralCodeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// This is the only command here that returns a bare Task, so no registration model comes
        /// back from copying the referral.
        /// </summary>
        Task HandleAsync(RegistrationCommand<RegistrationCopyReferralToSubscriptionRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes its own request type and, like the other changes, returns the registration model.
        /// </summary>
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default);
    }
}
