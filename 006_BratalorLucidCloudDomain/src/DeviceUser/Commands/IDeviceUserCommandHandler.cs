/*
 * Write side for device users. The add-or-refresh command returns the resulting model, while
 * removing a single device and removing the whole user each return a bare Task.
 */
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;

public interface IDeviceUserCommandHandler
{
    Task<DeviceUserModel> HandleAsync(DeviceUserCommand<DeviceUserAddOrDeviceAddOrRefreshRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(DeviceUserCommand<DeviceUserRemoveDeviceRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(DeviceUserCommand<DeviceUserRemoveRequest> command, CancellationToken cancellationToken = default);
}
