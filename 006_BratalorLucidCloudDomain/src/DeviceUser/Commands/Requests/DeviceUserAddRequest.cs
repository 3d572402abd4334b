/*
 * Request that creates a device-user aggregate with its first device, named by the required
 * DeviceId.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;

using ZettaVision.CloudCore.Domain.Requests;
using global::System.ComponentModel.DataAnnotations;

public class DeviceUserAddRequest : IDeviceUserRequest
{
    [Required]
    public string DeviceId { get; set; }
}
