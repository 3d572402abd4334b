/*
 * Works out the derived fields of an import model: how long it has run, when its lock ends and
 * whether it is locked now. Only a Running import has a lock, and the lock ends ten minutes after
 * the last modification. The public GetLocked overload does the same lock check from a status and
 * a date alone, without a model.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.CalculatedProperties;

public static class CustomerProImportPropertyCalculator
{
    public static void AddProperties(CustomerProImportModel model, DateTime? utcNow = null)
    {
        // Both Duration and Locked read this one instant, so they agree with each other.
        utcNow ??= DateTime.UtcNow;
        model.Duration = GetDuration(model, utcNow.Value);
        // Must be set before GetLocked runs on the next line, because GetLocked reads the stored
        // LockExpiration.
        model.LockExpiration = GetLockExpiration(model);
        model.Locked = GetLocked(model, utcNow.Value);
    }

    private static bool GetLocked(CustomerProImportModel model, DateTime utcNow)
    {
        return GetLocked(model.LockExpiration, utcNow);
    }

    public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
    {
        return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
    }

    private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
    {
        if (!lockExpiration.HasValue)
        {
            return false;
        }

        return lockExpiration.Value > utcNow;
    }

    private static DateTime? GetLockExpiration(CustomerProImportModel model)
    {
        return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
    }

    private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
    {
        if (status != ProcessStatusEnum.Running)
        {
            return null;
        }

        // For example, a Running import last modified at 09:00 is locked until 09:10.
        return lastModifiedDate.AddMinutes(10);
    }

    private static TimeSpan GetDuration(CustomerProImportModel model, DateTime utcNow)
    {
        if (model.Status == ProcessStatusEnum.Running)
        {
            return utcNow - model.StartDate;
        }

        // Any status other than Running needs EndDate to have a value here.
        return model.EndDate!.Value - model.StartDate;
    }
}
