/*
 * Write side for administrators, with two overloads, create and change. Each one returns the
 * resulting AdministratorModel, and the overload is picked by the request type inside
 * AdministratorCommand.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands;

using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;

public interface IAdministratorCommandHandler
{
    Task<AdministratorModel> HandleAsync(
        AdministratorCommand<AdministratorCreateRequest> command,
        CancellationToken cancellationToken = default);

    Task<AdministratorModel> HandleAsync(
        AdministratorCommand<AdministratorChangeRequest> command,
        CancellationToken cancellationToken = default);
}
