/*
 * Fills a Lucid import model's calculated fields from its stored state and a clock that defaults
 * to the current UTC time. A Running import is locked for ten minutes after its aggregate was last
 * modified; any other status has no expiration and is never locked.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.CalculatedProperties;

public static class SubscriptionLucidImportPropertyCalculator
{
    public static void AddProperties(SubscriptionLucidImportModel model, DateTime? utcNow = null)
    {
        // One utcNow value feeds both Duration and Locked, so the two agree, and callers can fix
        // the clock.
        utcNow = utcNow ?? DateTime.UtcNow;
        model.Duration = GetDuration(model, utcNow.Value);
        // Must run before Locked is computed, because GetLocked reads LockExpiration back from the
        // model.
        model.LockExpiration = GetLockExpiration(model);
        model.Locked = GetLocked(model, utcNow.Value);
    }

    static bool GetLocked(SubscriptionLucidImportModel model, DateTime utcNow)
    {
        return GetLocked(model.LockExpiration, utcNow);
    }

    public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
    {
        return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
    }

    static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
    {
        if (lockExpiration == null)
        {
            return false;
        }

        return lockExpiration > utcNow;
    }

    static DateTime? GetLockExpiration(SubscriptionLucidImportModel model)
    {
        return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
    }

    static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
    {
        // Example: a Running import last modified at 12:00 expires at 12:10, so it is locked at
        // 12:09 and unlocked at 12:10.
        return status == ProcessStatusEnum.Running ? lastModifiedDate.AddMinutes(10) : null;
    }

    static TimeSpan GetDuration(SubscriptionLucidImportModel model, DateTime utcNow)
    {
        if (model.Status == ProcessStatusEnum.Running)
        {
            return utcNow - model.StartDate;
        }

        // Relies on EndDate being set for every status other than Running; reading Value throws if
        // it is null.
        return model.EndDate!.Value - model.StartDate;
    }
}
