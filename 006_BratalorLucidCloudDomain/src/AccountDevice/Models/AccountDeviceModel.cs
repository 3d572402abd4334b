using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;

/// <summary>
/// Read model of a device under an account; Active is worked out on read.
/// </summary>
public class AccountDeviceModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string AccountId { get; set; }

    public string AppVersion { get; set; }

    public AccountDeviceDeviceModel Device { get; set; }

    public DateTime LastUsed { get; set; }

    public DateTime? LastDeactivationDate { get; set; }

    public IEnumerable<DateTime> DeactivationDates { get; set; }

    public bool Active { get; set; }
}
