/*
 * Request to add a device to a user, creating the user if needed, or to refresh that device.
 * DeviceId is required.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;

using ZettaVision.CloudCore.Domain.Requests;
using global::System.ComponentModel.DataAnnotations;

public class DeviceUserAddOrDeviceAddOrRefreshRequest : IDeviceUserRequest
{
    [Required]
    public string DeviceId { get; set; }
}
