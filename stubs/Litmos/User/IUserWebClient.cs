// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): user calls.
using Bratalor.Litmos.Domain.User.Commands;
using Bratalor.Litmos.Domain.User.Commands.Requests;
using Bratalor.Litmos.Domain.User.Models;
using Bratalor.Litmos.Domain.User.Queries;

namespace Bratalor.Litmos.Domain.User;

public interface IUserWebClient
{
    Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<UserModel> HandleAsync(UserGetByUserNameQuery query, CancellationToken cancellationToken = default);

    Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(UserCommand<UserUpdateRequest> command, CancellationToken cancellationToken = default);
}
