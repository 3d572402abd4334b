/*
 * Fills the derived fields Duration, LockExpiration and Locked on an import model from its status,
 * start and end dates and its last-modified date. AddProperties is the entry point. The private
 * overloads all lead to one lock-expiry rule and one lock test. The public GetLocked lets callers
 * test a lock from a status and a date without a model.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using System;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.CalculatedProperties
{
    public static class LegacyNetSuiteCustomerImportPropertyCalculator
    {
        public static void AddProperties(LegacyNetSuiteCustomerImportModel model, DateTime? utcNow = null)
        {
            // The clock is read once, so all three values use the same instant; callers may pass a
            // fixed time instead.
            if (!utcNow.HasValue)
            {
                utcNow = DateTime.UtcNow;
            }

            model.Duration = GetDuration(model, utcNow.Value);
            // LockExpiration must be set before Locked, because GetLocked reads it back from the
            // model.
            model.LockExpiration = GetLockExpiration(model);
            model.Locked = GetLocked(model, utcNow.Value);
        }

        private static bool GetLocked(LegacyNetSuiteCustomerImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }

        public static bool GetLocked(LegacyNetSuiteCustomerImportProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
        {
            return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
        }

        private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
        {
            if (!lockExpiration.HasValue)
            {
                return false;
            }

            // The comparison is strict, so an expiry of 12:10 checked at exactly 12:10 already
            // counts as unlocked.
            return lockExpiration.Value > utcNow;
        }

        private static DateTime? GetLockExpiration(LegacyNetSuiteCustomerImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        private static DateTime? GetLockExpiration(LegacyNetSuiteCustomerImportProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                return null;
            }

            // Only a Running import holds a lock, and it lasts ten minutes past the last
            // modification; modified at 12:00 and checked at 12:05, it expires at 12:10, so Locked
            // is true.
            return lastModifiedDate.AddMinutes(10);
        }

        private static TimeSpan GetDuration(LegacyNetSuiteCustomerImportModel model, DateTime utcNow)
        {
            if (model.StartDate == null)
            {
                return TimeSpan.Zero;
            }

            // Pending gives zero even when a StartDate is left over from an earlier run.
            if (model.Status == LegacyNetSuiteCustomerImportProcessStatusEnum.Pending)
            {
                return TimeSpan.Zero;
            }

            if (model.Status == LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                return utcNow - model.StartDate.Value;
            }

            // Any status other than Pending or Running needs EndDate set, or .Value throws
            // InvalidOperationException.
            return model.EndDate.Value - model.StartDate.Value;
        }
    }
}
