/*
 * Declares the operations on ProClinic employees. The reads fetch one by id (plain or with
 * details), a paged set (plain or with details), or a non-paged set by user id. The commands
 * create an employee, change rights, or remove one. Each is a HandleAsync overload resolved by the
 * query type or by the request type inside the generic command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.ProClinicEmployee
{
    /// <summary>
    /// What ProClinicEmployeeWebClient answers over HTTP.
    /// </summary>
    public interface IProClinicEmployeeWebClient
    {
        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Both paged reads take a token with no default, so callers must supply one.
        /// </summary>
        Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken);

        Task<PagedResult<ProClinicEmployeeWithDetailsModel>> HandleAsync(ProClinicEmployeeGetAllWithDetailsQuery query, CancellationToken cancellationToken);

        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeChangeRightsRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Remove returns a bare Task, unlike create and change rights, which return the employee
        /// model.
        /// </summary>
        Task HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeRemoveRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<ProClinicEmployeeWithDetailsModel> HandleAsync(ProClinicEmployeeGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Yields a plain sequence, not a page, of the employees matched by user id.
        /// </summary>
        Task<IEnumerable<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllByUserIdQuery query, CancellationToken cancellationToken = default(CancellationToken));
    }
}
