/*
 * Query contract for account devices, mirroring the reader: one device by id or a paged list, both
 * asynchronous and cancellable.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries
{
    public interface IAccountDeviceQueryHandler
    {
        Task<AccountDeviceModel> HandleAsync(AccountDeviceGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountDeviceModel>> HandleAsync(AccountDeviceGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
