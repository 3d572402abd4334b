/*
 * Read contract for device users that takes the query handler's query objects. By id yields one
 * model and get-all yields one PagedResult page.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Infrastructure;

public interface IDeviceUserReader
{
    Task<DeviceUserModel> HandleAsync(
        DeviceUserGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<DeviceUserModel>> HandleAsync(
        DeviceUserGetAllQuery query,
        CancellationToken cancellationToken = default);
}
