using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;

/// <summary>
/// Device users, in pages unless Paged is false.
/// </summary>
[Identifier("DeviceUsers")]
public class DeviceUserGetAllQuery
{
    public DeviceUserGetAllQuery()
    {
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public bool Paged { get; set; }
}
