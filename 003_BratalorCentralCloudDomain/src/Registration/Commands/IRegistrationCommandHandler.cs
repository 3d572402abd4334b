/*
 * Declares every registration command as a HandleAsync overload, selected at compile time by the
 * request type wrapped in RegistrationCommand. Most overloads return the updated
 * RegistrationModel; two return a bare Task. The requests cover creating a preview or full
 * registration, changing currency, plan, items, user id, password, customer, shipping and
 * referral, refreshing prices, agreeing to an agreement, processing, strong customer
 * authentication and a payment token error.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands
{
    public interface IRegistrationCommandHandler
    {
        /// <summary>
        /// Preview and full creation share the return type; only the request type decides which one
        /// runs.
        /// </summary>
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreatePreviewRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreateRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCurrencyRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns no model, so callers cannot read the registration state from this call's result.
        /// </summary>
        Task HandleAsync(RegistrationCommand<RegistrationCopyReferralToSubscriptionRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRefreshPricesRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePlanRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeItemsRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeUserIdRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePasswordRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCustomerRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationAgreeToAgreementRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Referral can be set directly, set by referral code, or removed; three separate request
        /// types keep these as distinct overloads.
        /// </summary>
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRemoveReferralRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralWithReferralCodeRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeShippingRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationProcessRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Like the referral copy, this returns only completion and no model.
        /// </summary>
        Task HandleAsync(RegistrationCommand<RegistrationProcessStrongCustomerAuthenticationRequest> command, CancellationToken cancellationToken = default);
        Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default);
    }
}
