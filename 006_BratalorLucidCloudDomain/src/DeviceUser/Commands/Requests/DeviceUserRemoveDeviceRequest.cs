/*
 * Request to remove one device, named by its required DeviceId, from a device user.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;

using ZettaVision.CloudCore.Domain.Requests;
using global::System.ComponentModel.DataAnnotations;

public class DeviceUserRemoveDeviceRequest : IDeviceUserRequest
{
    [Required]
    public string DeviceId { get; set; }
}
