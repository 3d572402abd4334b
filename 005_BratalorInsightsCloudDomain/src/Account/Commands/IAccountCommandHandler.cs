/*
 * Declares the write side for accounts. There is one HandleAsync overload per kind of change, and
 * each takes an AccountCommand wrapped around a specific request type. The compiler picks the
 * overload from the request type the caller builds, so there is no runtime dispatch on a command
 * name. Every overload resolves to an AccountModel, so the caller gets the account as the handler
 * returns it without a second read. Nothing in these signatures fixes an order between the calls.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands
{
    /// <summary>
    /// Implementers must supply all seventeen overloads. Adding a request type here forces every
    /// implementer to handle it.
    /// </summary>
    public interface IAccountCommandHandler
    {
        /// <summary>
        /// The token defaults to default(CancellationToken), which never signals cancellation.
        /// Callers that omit it cannot cancel the operation.
        /// </summary>
        Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeShowProfessionalProductsRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountAgreeToAgreementRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountEmailTermsAndConditionsRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCompassSettingsRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeAdvancedFoodSettingsRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeBusinessProfileRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeAffiliateLinkRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLanguageIdRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeTimeZoneIdRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCommunicationPreferenceRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeDistributorSettingsRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeRemoteAccountArchivedRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Adding a remote account and archiving one use separate request types, so they go through
        /// different overloads.
        /// </summary>
        Task<AccountModel> HandleAsync(AccountCommand<AccountAddRemoteAccountRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeReferralCodeRequest> command, CancellationToken cancellationToken = default);
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCustomerIdRequest> command, CancellationToken cancellationToken = default);
    }
}
