/*
 * Read-only access for administrators, limited to a single lookup by id and a paged listing. Both
 * methods are dispatched by query type and return AdministratorModel data.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

public interface IAdministratorReader
{
    Task<AdministratorModel> HandleAsync(
        AdministratorGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AdministratorModel>> HandleAsync(
        AdministratorGetAllQuery query,
        CancellationToken cancellationToken = default);
}
