/*
 * Defines the employee write operations as HandleAsync overloads, chosen at compile time by the
 * request type wrapped in ProClinicEmployeeCommand.
 */
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands
{
    public interface IProClinicEmployeeCommandHandler
    {
        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeChangeRightsRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike create and change-rights, removal yields no model, only completion of the task.
        /// </summary>
        Task HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeRemoveRequest> command, CancellationToken cancellationToken = default);
    }
}
