/*
 * Read contract for account devices: one device by id or a paged list, with each overload chosen
 * by its query type and cancellable through the token.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Infrastructure
{
    public interface IAccountDeviceReader
    {
        Task<AccountDeviceModel> HandleAsync(AccountDeviceGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountDeviceModel>> HandleAsync(AccountDeviceGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
