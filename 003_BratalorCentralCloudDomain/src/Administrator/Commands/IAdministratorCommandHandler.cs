/*
 * Declares the two administrator commands, create and change. Each takes a command wrapping its
 * request and returns the stored administrator model; the overload is picked by the request type.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Models;

public interface IAdministratorCommandHandler
{
    Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default);

    Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default);
}
