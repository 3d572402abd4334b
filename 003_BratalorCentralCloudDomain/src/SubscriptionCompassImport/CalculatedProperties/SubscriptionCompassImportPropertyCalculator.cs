/*
 * Fills derived fields on an import model: how long it has run, whether it is locked, and until
 * when. Only a Running import is locked, for ten minutes after its aggregate was last modified.
 * The public status-based overload lets callers test the lock without building a model.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.CalculatedProperties
{
    public static class SubscriptionCompassImportPropertyCalculator
    {
        /// <summary>
        /// The time can be passed in so results are repeatable; by default it is the current UTC
        /// time.
        /// </summary>
        public static void AddProperties(SubscriptionCompassImportModel model, DateTime? utcNow = null)
        {
            if (!utcNow.HasValue)
            {
                utcNow = DateTime.UtcNow;
            }
            
            model.Duration = GetDuration(model, utcNow.Value);
            // This must run before Locked, because GetLocked reads model.LockExpiration.
            model.LockExpiration = GetLockExpiration(model);
            model.Locked = GetLocked(model, utcNow.Value);
        }

        private static bool GetLocked(SubscriptionCompassImportModel model, DateTime utcNow)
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

            // The comparison is strict: with a lock expiration of 12:10, the import is locked at
            // 12:05 but not at 12:10.
            return lockExpiration.Value > utcNow;
        }

        private static DateTime? GetLockExpiration(SubscriptionCompassImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
                return null;
            }
            // For example, a Running import last modified at 12:00 gets an expiration of 12:10;
            // any other status gets null and is never locked.
            return lastModifiedDate.AddMinutes(10);
        }

        private static TimeSpan GetDuration(SubscriptionCompassImportModel model, DateTime utcNow)
        {
            // A running import measures up to now. Otherwise the duration runs from StartDate to
            // EndDate, which the aggregate sets when it completes or records an error.
            if (model.Status == ProcessStatusEnum.Running)
            {
                return utcNow - model.StartDate;
            }
            return model.EndDate.Value - model.StartDate;
        }
    }
}
