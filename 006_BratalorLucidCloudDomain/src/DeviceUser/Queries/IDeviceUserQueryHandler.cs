/*
 * Device user queries, picked by overload: get-all returns a PagedResult page and get-by-id
 * returns a single model.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;

public interface IDeviceUserQueryHandler
{
    Task<PagedResult<DeviceUserModel>> HandleAsync(DeviceUserGetAllQuery query, CancellationToken cancellationToken = default);
    Task<DeviceUserModel> HandleAsync(DeviceUserGetByIdQuery query, CancellationToken cancellationToken = default);
}
