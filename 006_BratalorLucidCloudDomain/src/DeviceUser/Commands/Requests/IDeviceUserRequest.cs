using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;

/// <summary>
/// Marks the requests that DeviceUser commands carry.
/// </summary>
public interface IDeviceUserRequest : IAggregateRequest
{
}
