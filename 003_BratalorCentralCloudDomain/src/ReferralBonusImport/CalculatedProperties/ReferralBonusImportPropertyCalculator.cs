/*
 * Computes the derived Duration, LockExpiration and Locked values of a referral bonus import model
 * from its status and timestamps. AddProperties sets them in that order, and Locked depends on the
 * LockExpiration set just before it. A Running import stays locked for ten minutes after its last
 * modification. The public GetLocked overload applies the same rule to a raw status and date,
 * without a model.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.CalculatedProperties;

public static class ReferralBonusImportPropertyCalculator
{
	public static void AddProperties(ReferralBonusImportModel model, DateTime? utcNow = null)
	{
		// A single clock reading is used for both duration and lock, so they agree; callers may
		// pass a fixed time.
		utcNow ??= DateTime.UtcNow;

		model.Duration = GetDuration(model, utcNow.Value);

		model.LockExpiration = GetLockExpiration(model);

		model.Locked = GetLocked(model, utcNow.Value);
	}

	private static bool GetLocked(ReferralBonusImportModel model, 
		DateTime                                           utcNow)
	{
		return GetLocked(model.LockExpiration, utcNow);
	}

	public static bool GetLocked(ProcessStatusEnum status, 
		DateTime                                   lastModifiedDate,
		DateTime                                   utcNow)
	{
		return GetLocked(GetLockExpiration(status, lastModifiedDate), utcNow);
	}

	private static bool GetLocked(DateTime? lockExpiration, 
		DateTime                            utcNow)
	{
		if (!lockExpiration.HasValue)
		{
			return false;
		}

		// Strictly later: with last modification at T, the lock expires at T plus 10 minutes and
		// is already released at exactly that moment.
		return lockExpiration.Value > utcNow;
	}

	private static DateTime? GetLockExpiration(ReferralBonusImportModel model)
	{
		return GetLockExpiration(model.Status, model.AggregateInfo.LastModifiedDate);
	}

	private static DateTime? GetLockExpiration(ProcessStatusEnum status,
		DateTime                                   lastModifiedDate)
	{
		if (status != ProcessStatusEnum.Running)
		{
			return null;
		}

		return lastModifiedDate.AddMinutes(10);
	}

	private static TimeSpan GetDuration(ReferralBonusImportModel model, DateTime utcNow)
	{
		if (model.Status != ProcessStatusEnum.Running)
		{
			// Relies on EndDate being set for every status other than Running.
			return model.EndDate!.Value - model.StartDate;
		}

		return utcNow - model.StartDate;
	}
}
