/*
 * Read model of a device user, returned by the add-or-refresh command and by queries. It carries
 * id, ETag, aggregate info, last refresh time and devices, with every member except the time
 * marked required.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;

using global::System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

public class DeviceUserModel : IAggregateModel
{
    [Required]
    public string Id { get; set; }

    [Required]
    public string ETag { get; set; }

    [Required]
    public AggregateInfoModel AggregateInfo { get; set; }

    public DateTime LastRefreshDate { get; set; }

    [Required]
    public IEnumerable<DeviceUserDeviceModel> Devices { get; set; }
}
