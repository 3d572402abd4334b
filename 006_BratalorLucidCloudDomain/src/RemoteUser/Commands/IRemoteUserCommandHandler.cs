/*
 * Declares the write side for remote users as four HandleAsync overloads. Each takes a
 * RemoteUserCommand that wraps a different request type and returns the resulting RemoteUserModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands
{

    public interface IRemoteUserCommandHandler
    {
        /// <summary>
        /// The compiler picks the overload from the request type inside RemoteUserCommand, so each
        /// new request type needs its own overload here.
        /// </summary>
        Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserAddRequest> command, CancellationToken cancellationToken = default);
        Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserCreateRequest> command, CancellationToken cancellationToken = default);
        Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserAddAccountAsPrimaryRequest> command, CancellationToken cancellationToken = default);
        Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserChangeLanguageIdRequest> command, CancellationToken cancellationToken = default);
    }
}
