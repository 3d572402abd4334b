/*
 * Fills in the derived fields of an import model: duration, lock expiration and whether it is
 * locked. A Running import counts as locked for ten minutes after its aggregate was last modified;
 * other statuses get no expiration and are never locked. The public three-argument GetLocked gives
 * the same answer from a raw status and date.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.CalculatedProperties
{
    public static class SubscriptionInsightsImportPropertyCalculator
    {
        public static void AddProperties(SubscriptionInsightsImportModel model, DateTime? utcNow = null)
        {
            // A caller can pass a fixed time to get repeatable results; otherwise the current UTC
            // time is used.
            utcNow ??= DateTime.UtcNow;

            model.Duration = GetDuration(model, utcNow.Value);
            // LockExpiration must be set before Locked, because the model overload of GetLocked
            // reads it back from the model.
            model.LockExpiration = GetLockExpiration(model);
            model.Locked = GetLocked(model, utcNow.Value);
        }

        private static bool GetLocked(SubscriptionInsightsImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }

        public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
        {
            return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
        }

        private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
        {
            if (lockExpiration == null)
            {
                return false;
            }

            // The comparison is strictly later. For example, an aggregate modified at 12:00
            // expires at 12:10, so it is locked at 12:09:59 but not at 12:10.
            return lockExpiration > utcNow;
        }

        private static DateTime? GetLockExpiration(SubscriptionInsightsImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
                return null;
            }

            return lastModifiedDate.AddMinutes(10.0);
        }

        private static TimeSpan GetDuration(SubscriptionInsightsImportModel model, DateTime utcNow)
        {
            if (model.Status != ProcessStatusEnum.Running)
            {
                // Non-running statuses need EndDate, since Nullable.Value throws when it is null;
                // a running import measures up to utcNow instead.
                return model.EndDate.Value - model.StartDate;
            }

            return utcNow - model.StartDate;
        }
    }
}
