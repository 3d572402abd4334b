/*
 * Holds a device user's devices and the time of its last activity, keeping the device list
 * non-empty and free of duplicate ids through the Devices setter. Each Apply copies the current
 * devices into a new list, edits it and assigns it back, so the setter's checks run again. Callers
 * load the aggregate, apply a request, then persist it.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Aggregate;

using Bratalor.Lucid.Cloud.Domain.DeviceUser.Aggregate.Entities;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;
using ZettaVision.CloudCore.Domain;

public class DeviceUserAggregate : IAggregate
{
    private string id;
    private IEnumerable<DeviceUserDeviceEntity> devices;

    private DeviceUserAggregate()
    {
    }

    public DeviceUserAggregate(DeviceUserIdentifier identifier, DeviceUserAddRequest request)
    {
        this.Id = identifier.Id;
        this.LastRefreshDate = DateTime.UtcNow;
        // A new user starts with exactly one device, which satisfies the non-empty rule from the
        // start.
        this.Devices = new List<DeviceUserDeviceEntity> { new DeviceUserDeviceEntity(request.DeviceId) };
    }

    [Identifier("DeviceUsers")]
    public string Id
    {
        get => this.id;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(this.Id));
            this.id = value;
        }
    }

    public DateTime LastRefreshDate { get; private set; }

    public IEnumerable<DeviceUserDeviceEntity> Devices
    {
        get => this.devices;
        private set
        {
            // A null list and an empty list both raise ArgumentNullException.
            if (value == null || !value.Any())
            {
                throw new ArgumentNullException(nameof(this.Devices));
            }

            // Ids are compared with default string equality, so ids that differ only in letter
            // case count as distinct.
            if (value.Select(r => r.Id).Distinct().Count() != value.Count())
            {
                throw new ArgumentException("Device Ids must be unique");
            }

            this.devices = value;
        }
    }

    public void Apply(DeviceUserRemoveDeviceRequest request)
    {
        var devices = new List<DeviceUserDeviceEntity>(this.Devices);
        var device = devices.FirstOrDefault(d => d.Id.Equals(request.DeviceId));
        if (device == null)
        {
            // An unknown device id changes nothing, not even LastRefreshDate.
            return;
        }

        devices.Remove(device);
        // Removing the last device would make the setter throw. The command handler deletes the
        // whole user in that case instead of calling this.
        this.Devices = devices;
        this.LastRefreshDate = DateTime.UtcNow;
    }

    public void Apply(DeviceUserDeviceAddOrRefreshRequest request)
    {
        // The user's refresh time is updated whether the device is new or already present.
        this.LastRefreshDate = DateTime.UtcNow;
        var devices = new List<DeviceUserDeviceEntity>(this.Devices);
        var device = devices.FirstOrDefault(d => d.Id.Equals(request.DeviceId));
        if (device != null)
        {
            // The list copy holds the same entity objects, so refreshing in place updates the
            // stored device without reassigning Devices.
            device.Refresh();
        }
        else
        {
            devices.Add(new DeviceUserDeviceEntity(request.DeviceId));
            this.Devices = devices;
        }
    }
}
