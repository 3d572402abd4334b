/*
 * Read contract for remote users. It offers one lookup by id that returns a single RemoteUserModel
 * and one paged listing that returns PagedResult<RemoteUserModel>, and the query type selects
 * between them.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;
namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure
{

    public interface IRemoteUserReader
    {
        Task<RemoteUserModel> HandleAsync(RemoteUserGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<RemoteUserModel>> HandleAsync(RemoteUserGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
