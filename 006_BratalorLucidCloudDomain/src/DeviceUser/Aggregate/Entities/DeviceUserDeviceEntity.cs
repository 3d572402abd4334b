/*
 * A device belonging to a device user: an id checked by RequiredStringValidator on every
 * assignment, and the UTC time the device was added or last refreshed.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Aggregate.Entities;

using ZettaVision.CloudCore.Domain;

public class DeviceUserDeviceEntity
{
    private string id;

    private DeviceUserDeviceEntity()
    {
    }

    public DeviceUserDeviceEntity(string id)
    {
        this.Id = id;
        this.LastRefreshDate = DateTime.UtcNow;
    }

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

    /// <summary>
    /// Only the timestamp moves. The id stays unchanged.
    /// </summary>
    public void Refresh() => this.LastRefreshDate = DateTime.UtcNow;
}
