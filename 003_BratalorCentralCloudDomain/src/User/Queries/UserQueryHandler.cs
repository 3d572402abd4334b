/*
 * Validates the required id or e-mail and then delegates every lookup to the injected IUserReader.
 * The e-mail lookup has no reader call of its own, so it runs the reader's paged all-users query
 * filtered by e-mail and keeps the first item. The roles lookup loads the user by id and turns
 * each stored role string into a CentralUserRoleEnum value.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Central.Cloud.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.User.Queries;

/// <summary>
/// Reads the sign-in users: by id, by email (ObjectNotFoundException when none has it), a page of them, or the
/// Central roles of one (role names that are not Central roles are left out).
/// </summary>
public class UserQueryHandler : IUserQueryHandler
{
    private readonly IUserReader userReader;

    public UserQueryHandler(IUserReader userReader)
    {
        this.userReader = userReader;
    }

    /// <summary>
    /// A null Roles list gives an empty result. Strings that do not parse are dropped, not thrown
    /// on. Enum.TryParse also accepts numeric strings, so "3" becomes the value 3 even if no member
    /// has it.
    /// </summary>
    public async Task<IEnumerable<CentralUserRoleEnum>> HandleAsync(UserGetRolesByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var user = await userReader.HandleAsync(new UserGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);
        // ToList runs the projection once here, so the caller gets a finished list and not a
        // deferred query.
        return (user.Roles ?? Enumerable.Empty<string>())
            .Select(r => Enum.TryParse<CentralUserRoleEnum>(r, true, out var role) ? role : (CentralUserRoleEnum?)null)
            .Where(r => r != null).Select(r => r.Value).ToList();
    }

    public Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return userReader.HandleAsync(query, cancellationToken);
    }

    public async Task<UserModel> HandleAsync(UserGetByEmailQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Email, nameof(query.Email));
        var result = await userReader.HandleAsync(new UserGetAllQuery { Email = query.Email }, cancellationToken).ConfigureAwait(false);
        // If several users share the e-mail, the first item returned wins. A null Items list and
        // an empty page both end in ObjectNotFoundException.
        return result.Items?.FirstOrDefault() ?? throw new ObjectNotFoundException($"User with email {query.Email} not found");
    }

    /// <summary>
    /// Unlike the other overloads, this one passes the query on without validating anything.
    /// </summary>
    public Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default) =>
        userReader.HandleAsync(query, cancellationToken);
}
