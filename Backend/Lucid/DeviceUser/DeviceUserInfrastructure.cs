/*
 * Stores device user aggregates in the Lucid store through the shared aggregate repository.
 */
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Aggregate;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.DeviceUser;

public class DeviceUserRepository : AggregateRepository<DeviceUserIdentifier, DeviceUserAggregate, DeviceUserModel>, IDeviceUserRepository
{
    public DeviceUserRepository(LucidStore store)
        : base(store)
    {
    }
}
