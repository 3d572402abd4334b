/*
 * Derives an import model's calculated fields from its status and timestamps: elapsed duration,
 * lock expiration and whether the lock is still held. A running import holds a lock until ten
 * minutes after its aggregate was last modified, and any other status has no lock.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.CalculatedProperties
{
    public static class InsightsAccountImportPropertyCalculator
    {
        public static void AddProperties(InsightsAccountImportModel model, DateTime? utcNow = null)
        {
            utcNow ??= DateTime.UtcNow;

            model.Duration = GetDuration(model, utcNow.Value);
            model.LockExpiration = GetLockExpiration(model);
            // Must run after LockExpiration is assigned, because this overload reads that property
            // back from the model.
            model.Locked = GetLocked(model, utcNow.Value);
        }

        private static bool GetLocked(InsightsAccountImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }

        public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
        {
            return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
        }

        private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
        {
            if (lockExpiration is null)
            {
                return false;
            }

            return lockExpiration.Value > utcNow;
        }

        private static DateTime? GetLockExpiration(InsightsAccountImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
                return null;
            }

            // Example: last modified at 12:00 gives an expiry of 12:10, so the import is locked at
            // 12:05 but not at 12:10, because the comparison is strict.
            return lastModifiedDate.AddMinutes(10);
        }

        private static TimeSpan GetDuration(InsightsAccountImportModel model, DateTime utcNow)
        {
            if (model.Status == ProcessStatusEnum.Running)
            {
                return utcNow - model.StartDate;
            }

            // Finished imports are measured from start to end, so EndDate must be set for any
            // status other than Running.
            return model.EndDate!.Value - model.StartDate;
        }
    }
}
