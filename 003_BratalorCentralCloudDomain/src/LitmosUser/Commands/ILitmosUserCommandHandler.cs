/*
 * Declares one command, taking an add-or-update request, that returns the resulting user model for
 * either case.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.LitmosUser.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LitmosUser.Models;

namespace Bratalor.Central.Cloud.Domain.LitmosUser.Commands;

public interface ILitmosUserCommandHandler
{
    Task<LitmosUserModel> HandleAsync(LitmosUserCommand<ListmosUserAddOrUpdateRequest> command, CancellationToken cancellationToken = default);
}
