/*
 * Declares the commands for administrators: create and change.
 */
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands;

public interface IAdministratorCommandHandler {
    Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Change returns the same model type as create.
    /// </summary>
    Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default);
}
