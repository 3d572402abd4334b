/*
 * Fills the derived fields on a customer Lucid import model: how long it has run, when its lock
 * expires and whether it is locked at a given time. That time defaults to the current UTC clock. A
 * lock exists only while the status is Running and lasts ten minutes past the aggregate's last
 * modified date.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.CalculatedProperties
{
    public static class CustomerLucidImportPropertyCalculator
    {
        public static void AddProperties(CustomerLucidImportModel model, DateTime? utcNow = null)
        {
            utcNow = utcNow ?? DateTime.UtcNow;
            model.Duration = GetDuration(model, utcNow.Value);
            // LockExpiration must be set before Locked, because the model overload of GetLocked
            // reads it back from the model.
            model.LockExpiration = GetLockExpiration(model);
            model.Locked = GetLocked(model, utcNow.Value);
        }

        static bool GetLocked(CustomerLucidImportModel model, DateTime utcNow)
        {
            return GetLocked(model.LockExpiration, utcNow);
        }

        /// <summary>
        /// Lets callers test the lock from a status and date alone, without building a model, using
        /// the same ten-minute rule.
        /// </summary>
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
            // The comparison is strict, so with a last modified time of 12:00 the expiry is 12:10,
            // the model is locked at 12:05 and is no longer locked at exactly 12:10.
            return lockExpiration > utcNow;
        }

        static DateTime? GetLockExpiration(CustomerLucidImportModel model)
        {
            return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
        }

        static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
        {
            if (status != ProcessStatusEnum.Running)
            {
                return null;
            }
            return lastModifiedDate.AddMinutes(10);
        }

        static TimeSpan GetDuration(CustomerLucidImportModel model, DateTime utcNow)
        {
            if (model.Status == ProcessStatusEnum.Running)
            {
                return utcNow - model.StartDate;
            }
            // A model that is not Running takes EndDate minus StartDate, and a null EndDate makes
            // .Value throw InvalidOperationException.
            return model.EndDate.Value - model.StartDate;
        }
    }
}
