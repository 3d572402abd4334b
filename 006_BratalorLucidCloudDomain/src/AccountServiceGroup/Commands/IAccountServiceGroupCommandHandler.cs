/*
 * Declares the write side for account service groups, with create, change and remove overloads
 * selected by the generic argument of AccountServiceGroupCommand. It mirrors the product group
 * handler.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands;

using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;

public interface IAccountServiceGroupCommandHandler
{
    Task<AccountServiceGroupModel> HandleAsync(
        AccountServiceGroupCommand<AccountServiceGroupCreateRequest> command,
        CancellationToken cancellationToken = default);

    Task<AccountServiceGroupModel> HandleAsync(
        AccountServiceGroupCommand<AccountServiceGroupChangeRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Removal returns a plain Task, while create and change hand back the resulting
    /// AccountServiceGroupModel.
    /// </summary>
    Task HandleAsync(
        AccountServiceGroupCommand<AccountServiceGroupRemoveRequest> command,
        CancellationToken cancellationToken = default);
}
