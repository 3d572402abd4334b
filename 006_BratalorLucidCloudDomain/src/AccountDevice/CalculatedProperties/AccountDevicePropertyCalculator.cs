using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.CalculatedProperties;

/// <summary>
/// Properties of a device that are worked out on read rather than stored.
/// </summary>
public static class AccountDevicePropertyCalculator
{
    public static void AddProperties(AccountDeviceModel model)
    {
        if (model == null)
        {
            return;
        }

        model.Active = IsActive(model.LastDeactivationDate, model.LastUsed);
    }

    /// <summary>
    /// A device is active until it is deactivated, and again once it is used after that.
    /// </summary>
    public static bool IsActive(DateTime? lastDeactivationDate, DateTime lastUsed) =>
        lastDeactivationDate == null || lastUsed > lastDeactivationDate.Value;
}
