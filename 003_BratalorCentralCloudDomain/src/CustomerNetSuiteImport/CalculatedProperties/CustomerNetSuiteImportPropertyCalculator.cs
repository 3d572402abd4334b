using System;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.CalculatedProperties
{
    public static class CustomerNetSuiteImportPropertyCalculator
    {
        /// <summary>
        /// Pass utcNow to get repeatable results; when omitted the current UTC time is taken once
        /// so Duration and Locked agree.
        /// </summary>
        public static void AddProperties(CustomerNetSuiteImportModel model, DateTime? utcNow = null)
        {
            if (!utcNow.HasValue)
            {
                // store "now" in the property because "Locked" and "Duration" depend on it and it should be consistent
                utcNow = DateTime.UtcNow;
            }

            // Order matters: LockExpiration must be set before Locked, which reads it from the
            // model.
            model.Duration = GetDuration(model, utcNow.Value);
            model.LockExpiration = GetLockExpiration(model);
            model.Locked = GetLocked(model, utcNow.Value);
        }

        private static bool GetLocked(CustomerNetSuiteImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }

        /// <summary>
        /// Lets callers test the lock from a status and last-modified time without a full model,
        /// using the same 10 minute rule.
        /// </summary>
        public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
        {
            var lockExpiration = GetLockExpiration(status, lastModifiedDate);

            return GetLocked(lockExpiration, utcNow);
        }

        private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
        {
            if (!lockExpiration.HasValue)
            {
                return false; // no lock expiration means no reason to lock
            }

            // Strictly greater: at the exact expiration instant the lock is already released.
            return lockExpiration.Value > utcNow;
        }

        private static DateTime? GetLockExpiration(CustomerNetSuiteImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        /// <summary>
        /// Only a running import holds a lock, and it lapses 10 minutes after the last change.
        /// Example: modified at 12:00, locked until 12:10.
        /// </summary>
        private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
               return null; // once the process stops running it gets unlocked
            }

            return lastModifiedDate.AddMinutes(10);
        }

        private static TimeSpan GetDuration(CustomerNetSuiteImportModel model, DateTime utcNow)
        {
            if (model.Status == ProcessStatusEnum.Running)
            {
                // A currently running process should be allowed to have its duration calculated because it is unknown when
                // it will finish. It is possible that the process never finishes if there is a bug but at least the status
                // will be locked.
                return utcNow - model.StartDate;
            }
            
            // Assumes any non-running status has an EndDate; Completed and Error both set it, so a
            // null here would throw.
            return model.EndDate.Value - model.StartDate;
        }
    }
}
