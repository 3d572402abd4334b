/*
 * Aggregate-level request that adds the named device to an existing user or refreshes its
 * timestamp.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;

using ZettaVision.CloudCore.Domain.Requests;
using global::System.ComponentModel.DataAnnotations;

public class DeviceUserDeviceAddOrRefreshRequest : IDeviceUserRequest
{
    [Required]
    public string DeviceId { get; set; }
}
