/*
 * Read model of one device of a device user: its id and last refresh time.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;

public class DeviceUserDeviceModel
{
    public string Id { get; set; }
    public DateTime LastRefreshDate { get; set; }
}
