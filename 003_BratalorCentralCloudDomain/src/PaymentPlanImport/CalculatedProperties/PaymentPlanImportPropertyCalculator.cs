/*
 * Fills an import model's derived Duration, LockExpiration and Locked fields from its status and
 * dates, reading the current time once so all three use the same value. A Running import is locked
 * for ten minutes after the aggregate's last modification. Any other status has no lock expiry and
 * is never locked.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.CalculatedProperties
{
    public static class PaymentPlanImportPropertyCalculator
    {
        public static void AddProperties(PaymentPlanImportModel model, DateTime? utcNow = null)
        {
            utcNow ??= DateTime.UtcNow;
            model.Duration = GetDuration(model, utcNow.Value);
            model.LockExpiration = GetLockExpiration(model);
            // Locked reads the LockExpiration assigned on the line above, so these two lines must
            // keep their order.
            model.Locked = GetLocked(model, utcNow.Value);
        }

        private static bool GetLocked(PaymentPlanImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }

        /// <summary>
        /// Example: a Running import modified at 12:00 and checked at 12:05 has an expiry of 12:10
        /// and is locked; at exactly 12:10 it is not, because the comparison is strict.
        /// </summary>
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

        private static DateTime? GetLockExpiration(PaymentPlanImportModel model)
        { 
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
                return null;
            }
            // 10 minutes is the lock time
            return lastModifiedDate.AddMinutes(10);
        }

        private static TimeSpan GetDuration(PaymentPlanImportModel model, DateTime utcNow)
        {
            if (model.Status == ProcessStatusEnum.Running)
            {
                return utcNow - model.StartDate;
            }

            // For any status other than Running, EndDate must have a value; the duration is end
            // time minus start time.
            return model.EndDate.Value - model.StartDate;
        }
    }
}
