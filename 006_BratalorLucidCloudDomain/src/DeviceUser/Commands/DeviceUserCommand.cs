/*
 * Wraps a device-user request with the targeted aggregate's identifier and an optional acting user
 * id, passing all three to AggregateCommand. T is limited to device-user request types.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;

using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;
using ZettaVision.CloudCore.Domain;

public class DeviceUserCommand<T> : AggregateCommand<DeviceUserIdentifier, T>
    where T : IDeviceUserRequest
{
    public DeviceUserCommand(DeviceUserIdentifier identifier, T request, string userId = null)
        : base(
              identifier: identifier,
              request: request,
              userId: userId)
    {
    }
}
