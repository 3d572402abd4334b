/*
 * Declares every employee query as a HandleAsync overload selected by its query type. The by-id
 * and get-all signatures are the same as in IProClinicEmployeeReader, while the with-details and
 * by-user variants appear only here.
 */
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries
{
    public interface IProClinicEmployeeQueryHandler
    {
        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default);
        Task<ProClinicEmployeeWithDetailsModel> HandleAsync(ProClinicEmployeeGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProClinicEmployeeWithDetailsModel>> HandleAsync(ProClinicEmployeeGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// The by-user lookup returns a plain sequence with no paging, unlike the get-all
        /// overloads.
        /// </summary>
        Task<IEnumerable<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllByUserIdQuery query, CancellationToken cancellationToken = default);
    }
}
