using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries;

/// <summary>
/// One device by id.
/// </summary>
public class AccountDeviceGetByIdQuery
{
    [Identifier("AccountDevices")]
    public string Id { get; set; }
}
