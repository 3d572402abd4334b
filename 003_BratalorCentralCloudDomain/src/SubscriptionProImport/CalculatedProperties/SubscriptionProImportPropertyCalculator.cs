/*
 * Fills in the derived fields of a Pro import model from its stored status and timestamps. A
 * Running import counts as locked for ten minutes after its last modification, and its Duration
 * keeps growing with the clock. A finished import has no lock, and its Duration is fixed at
 * EndDate minus StartDate. A public overload answers the lock question from a raw status and
 * timestamp, without needing a model.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.CalculatedProperties
{
	public static class SubscriptionProImportPropertyCalculator
	{
		public static void AddProperties(SubscriptionProImportModel model, DateTime? utcNow = null)
		{
			// Letting the caller pass the time allows one instant to be used for both Duration and
			// Locked, and makes results repeatable.
			if (!utcNow.HasValue) { utcNow = DateTime.UtcNow; }

			model.Duration = GetDuration(model, utcNow.Value);
			// LockExpiration must be set before Locked, because GetLocked(model, ...) reads the
			// value just stored on the model.
			model.LockExpiration = GetLockExpiration(model);
			model.Locked = GetLocked(model, utcNow.Value);
		}

		private static bool GetLocked(SubscriptionProImportModel model, DateTime utcNow)
		{
			return GetLocked(model.LockExpiration, utcNow);
		}

		public static bool GetLocked(ProcessStatusEnum status, DateTime lastModifiedDate, DateTime utcNow)
		{
			return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
		}

		private static bool GetLocked(DateTime? lockExpiration, DateTime utcNow)
		{
			if (!lockExpiration.HasValue) { return false; }

			// Strictly greater than: with expiration at T+10min, a check at T+5min is locked, but
			// a check at exactly T+10min is not.
			return lockExpiration.Value > utcNow;
		}

		private static DateTime? GetLockExpiration(SubscriptionProImportModel model)
		{
			return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
		}

		private static DateTime? GetLockExpiration(ProcessStatusEnum status, DateTime lastModifiedDate)
		{
			if (status != ProcessStatusEnum.Running) { return null; }
			// Example: last modified at T while Running gives an expiration of T+10min. Any other
			// status gives null, which means never locked.
			return lastModifiedDate.AddMinutes(10);
		}

		private static TimeSpan GetDuration(SubscriptionProImportModel model, DateTime utcNow)
		{
			if (model.Status != ProcessStatusEnum.Running)
			{
				// Relies on every non-running model having an EndDate. The aggregate stamps one on
				// both completion and error, and .Value throws if it is missing.
				return model.EndDate.Value - model.StartDate;
			}

			return utcNow - model.StartDate;
		}
	}
}
