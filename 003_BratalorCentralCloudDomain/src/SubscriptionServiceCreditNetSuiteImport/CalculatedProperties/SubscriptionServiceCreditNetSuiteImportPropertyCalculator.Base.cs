/*
 * Fills an import model's calculated Duration, LockExpiration and Locked fields from its status,
 * dates and last modified time, all measured against one utcNow so the three agree. A Running
 * import is locked for ten minutes after its last modification; any other status has no expiration
 * and is never locked. The public GetLocked extension applies the same rule to a bare status and
 * date.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.CalculatedProperties
{
    public static class SubscriptionServiceCreditNetSuiteImportPropertyCalculator
    {
        public static void AddProperties(this SubscriptionServiceCreditNetSuiteImportModel model, DateTime? utcNow = default)
        {
            // Defaults to the current UTC time; callers may pass a fixed time instead.
            utcNow ??= DateTime.UtcNow;
            model.Duration = GetDuration(model, utcNow.Value);
            // Must run before the Locked line, because GetLocked reads model.LockExpiration rather
            // than recomputing it.
            model.LockExpiration = GetLockExpiration(model);
            model.Locked = GetLocked(model, utcNow.Value);
        }
        private static bool GetLocked(SubscriptionServiceCreditNetSuiteImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }
        public static bool GetLocked(this ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
        {
            return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
        }
        private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
        {
            if (!lockExpiration.HasValue)
            {
                return false;
            }
            // Strictly later: with a last modified time of 12:00 the lock expires at 12:10, so
            // 12:09 is locked and 12:10 is not.
            return lockExpiration.Value > utcNow;
        }
        private static DateTime? GetLockExpiration(SubscriptionServiceCreditNetSuiteImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }
        private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
                return default;
            }
            return lastModifiedDate.AddMinutes(10);
        }
        private static TimeSpan GetDuration(SubscriptionServiceCreditNetSuiteImportModel model, DateTime utcNow)
        {
            if (model.Status == ProcessStatusEnum.Running)
            {
                return utcNow - model.StartDate;
            }
            // Non-running models need EndDate set, as the aggregate's completion and error steps
            // do; a null EndDate here makes .Value throw InvalidOperationException.
            return model.EndDate.Value - model.StartDate;
        }
    }
}
