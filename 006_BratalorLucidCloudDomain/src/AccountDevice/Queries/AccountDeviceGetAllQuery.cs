using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries;

/// <summary>
/// Devices of an account, in pages unless Paged is false.
/// </summary>
[Identifier("AccountDevices")]
public class AccountDeviceGetAllQuery
{
    public AccountDeviceGetAllQuery()
    {
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    public string AccountId { get; set; }

    public bool? Active { get; set; }

    public bool Paged { get; set; }
}
