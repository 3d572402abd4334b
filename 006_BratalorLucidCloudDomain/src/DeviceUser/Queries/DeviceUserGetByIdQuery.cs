using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;

/// <summary>
/// The devices of one user.
/// </summary>
public class DeviceUserGetByIdQuery
{
    [Identifier("DeviceUsers")]
    public string Id { get; set; }
}
