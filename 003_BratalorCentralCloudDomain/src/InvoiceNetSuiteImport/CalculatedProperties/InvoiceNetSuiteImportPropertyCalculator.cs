/*
 * Fills in the derived fields of an InvoiceNetSuiteImportModel: run duration, lock expiration and
 * whether it is locked now. A run is locked only while Running, until 10 minutes after
 * AggregateInfo's last modified date; any other status has no expiration and is never locked.
 * Passing utcNow fixes the clock, otherwise the current UTC time is used.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;


namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.CalculatedProperties;
public static class InvoiceNetSuiteImportPropertyCalculator
{
    public static void AddProperties(InvoiceNetSuiteImportModel model, DateTime? utcNow = null)
    {
        if (!utcNow.HasValue)
        {
            utcNow = DateTime.UtcNow;
        }

        model.Duration = GetDuration(model, utcNow.Value);
        // LockExpiration must be set before Locked, because the model overload of GetLocked reads
        // it back from the model.
        model.LockExpiration = GetLockExpiration(model);
        model.Locked = GetLocked(model, utcNow.Value);
    }


    private static bool GetLocked(InvoiceNetSuiteImportModel model, DateTime utcNow)
        => GetLocked(model.LockExpiration, utcNow);

    /// <summary>
    /// Lets callers decide the lock from a status and a last modified date without building a
    /// model.
    /// </summary>
    public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
        => GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);

    private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
    {
        if (!lockExpiration.HasValue)
        {
            return false;
        }

        // The comparison is strictly later. For example, last modified at minute 0 gives
        // expiration at minute 10, so the run is locked at minute 9 but not at minute 10.
        return lockExpiration.Value > utcNow;
    }

    private static DateTime? GetLockExpiration(InvoiceNetSuiteImportModel model)
        => GetLockExpiration(model.Status, model.AggregateInfo!.LastModifiedDate);

    private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
    {
        if (status != ProcessStatusEnum.Running)
        {
            return null;
        }

        return lastModifiedDate.AddMinutes(10); // 10 Minutes
    }

    private static TimeSpan GetDuration(InvoiceNetSuiteImportModel model, DateTime utcNow)
    {
        if (model.Status != ProcessStatusEnum.Running)
        {
            // Finished runs use the recorded span; for example, a start at minute 0 and an end at
            // minute 3 gives 3 minutes. EndDate must be set, which the aggregate does on
            // completion and error.
            return model.EndDate!.Value - model.StartDate;
        }

        return utcNow - model.StartDate;
    }
}
