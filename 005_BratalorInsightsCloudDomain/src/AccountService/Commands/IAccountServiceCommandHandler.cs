/*
 * Declares the commands for account services: create, create with a query, remove one and remove
 * all.
 */
using Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands;

public interface IAccountServiceCommandHandler {
    /// <summary>
    /// Only this overload returns a model; the other three return a bare Task.
    /// </summary>
    Task<AccountServiceModel> HandleAsync(AccountServiceCommand<AccountServiceCreateRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(AccountServiceCommand<AccountServiceRemoveRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(AccountServiceCommand<AccountServiceCreateWithQueryRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(AccountServiceCommand<AccountServiceRemoveAllRequest> command, CancellationToken cancellationToken = default);
}
