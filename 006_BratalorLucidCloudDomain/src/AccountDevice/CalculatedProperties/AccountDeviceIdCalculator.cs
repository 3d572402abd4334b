using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.CalculatedProperties;

/// <summary>
/// A device's id is worked out from its account, platform and device id, so the same device in the
/// same account always lands on the same record.
/// </summary>
public static class AccountDeviceIdCalculator
{
    public static string CalculateId(string accountId, AccountDeviceDevicePlatformEnum platform, string deviceId)
    {
        RequiredStringValidator.Validate(accountId, nameof(accountId));
        RequiredStringValidator.Validate(deviceId, nameof(deviceId));

        return IdEncoder.Encode($"{accountId}-{platform}-{deviceId}".ToLowerInvariant());
    }
}
