/*
 * Read contract for systems. It returns a single SystemModel by id or a PagedResult of systems,
 * chosen by query type.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.System.Queries;
namespace Bratalor.Lucid.Cloud.Domain.System.Infrastructure
{

    public interface ISystemReader
    {
        Task<SystemModel> HandleAsync(SystemGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SystemModel>> HandleAsync(SystemGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
