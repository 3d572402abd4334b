/*
 * Declares the write side for account product groups, with one HandleAsync overload per request
 * type. The compiler picks the overload from the generic argument of AccountProductGroupCommand,
 * so each request type has exactly one entry point.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands;

using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;

public interface IAccountProductGroupCommandHandler
{
    Task<AccountProductGroupModel> HandleAsync(
        AccountProductGroupCommand<AccountProductGroupCreateRequest> command,
        CancellationToken cancellationToken = default);

    Task<AccountProductGroupModel> HandleAsync(
        AccountProductGroupCommand<AccountProductGroupChangeRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Create and change return the resulting model, but remove returns a bare Task, so callers get
    /// no model back after a removal.
    /// </summary>
    Task HandleAsync(
        AccountProductGroupCommand<AccountProductGroupRemoveRequest> command,
        CancellationToken cancellationToken = default);
}
