using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Aggregate;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Infrastructure;

/// <summary>
/// Loads and saves DeviceUser aggregates.
/// </summary>
public interface IDeviceUserRepository : IAggregateRepository<DeviceUserIdentifier, DeviceUserAggregate, DeviceUserModel>
{
}
