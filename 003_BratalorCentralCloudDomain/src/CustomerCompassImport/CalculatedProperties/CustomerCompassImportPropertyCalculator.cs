/*
 * Fills in an import model's derived fields from its stored status and dates: elapsed duration,
 * lock expiry and whether it is locked now. AddProperties sets LockExpiration before Locked,
 * because Locked is read back from that field. The public GetLocked overload applies the same rule
 * without needing a model.
 */
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.CalculatedProperties;

public static class CustomerCompassImportPropertyCalculator
{
    public static void AddProperties(CustomerCompassImportModel model, DateTime? utcNow = null)
    {
        utcNow ??= DateTime.UtcNow;

        model.Duration = GetDuration(model, utcNow.Value);
        model.LockExpiration = GetLockExpiration(model);
        model.Locked = GetLocked(model, utcNow.Value);
    }

    private static bool GetLocked(CustomerCompassImportModel model, DateTime utcNow)
    {
        return GetLocked(model.LockExpiration, utcNow);
    }

    public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
    {
        var lockExpiration = GetLockExpiration(status, lastModifiedDate);
        return GetLocked(lockExpiration, utcNow);
    }

    private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
    {
        if (lockExpiration is null)
        {
            return false;
        }
        return lockExpiration.Value > utcNow;
    }

    private static DateTime? GetLockExpiration(CustomerCompassImportModel model)
    {
        return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
    }

    /// <summary>
    /// Only a Running import is locked, for 10 minutes after its last modification. If it was
    /// modified at 12:00, the lock expires at 12:10, and because the comparison is strict it counts
    /// as unlocked from exactly 12:10.
    /// </summary>
    private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
    {
        if (status is not ProcessStatusEnum.Running)
        {
            return null;
        }
        return lastModifiedDate.AddMinutes(10);
    }

    /// <summary>
    /// A finished import uses EndDate minus StartDate, which expects EndDate to be set. A running
    /// import measures up to utcNow: started 12:00 with utcNow 12:03 gives 3 minutes.
    /// </summary>
    private static TimeSpan GetDuration(CustomerCompassImportModel model, DateTime utcNow)
    {
        if (model.Status is not ProcessStatusEnum.Running)
        {
            var endDate = model.EndDate!.Value;
            var startDate = model.StartDate;
            return endDate - startDate;
        }

        return utcNow - model.StartDate;
    }
}
