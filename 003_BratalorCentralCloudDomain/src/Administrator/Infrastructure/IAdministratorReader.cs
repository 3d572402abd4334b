/*
 * Reads administrators singly by id or as a paged list. The command handler uses the list query,
 * filtered by user id, to refuse a second administrator for one user.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain;

public interface IAdministratorReader
{
    Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default);
}
