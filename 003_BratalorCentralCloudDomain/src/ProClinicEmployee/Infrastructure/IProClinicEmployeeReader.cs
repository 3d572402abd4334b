/*
 * Declares the read side that fetches employees: a single model by id, or a PagedResult page for a
 * get-all query.
 */
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Infrastructure
{
    public interface IProClinicEmployeeReader
    {
        Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
