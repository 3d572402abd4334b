/*
 * Declares the write side for accounts as one HandleAsync overload per request type, each taking
 * its request wrapped in an AccountCommand and returning the resulting AccountModel. The generic
 * request type picks the operation, so overload resolution routes each command.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands
{
    public interface IAccountCommandHandler
    {
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeBusinessProfileAndReportSettingsRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCustomerRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create uses the same wrapper and result type as the change operations, so callers get
        /// the account back in one shape.
        /// </summary>
        Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeMasterClientIdRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLanguageIdRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeExemptFromDeviceLimitRequest> command, CancellationToken cancellationToken = default);
    }
}
