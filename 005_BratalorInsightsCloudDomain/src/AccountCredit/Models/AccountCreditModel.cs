/*
 * Stored credit state of an account. It holds earned, used and remaining counters, a HasCredits
 * flag with its change time and a coupon timestamp. It also holds lists of invoice ids and of
 * monthly remote-client, pro-referral and manual credits. As an IAggregateModel it carries Id,
 * ETag and AggregateInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Models
{
	public class AccountCreditModel : IAggregateModel
	{
		public AccountCreditModel()
		{
			Earned = 0;
			Used = 0;
			Remaining = 0;
			// Manual credit numbering starts at 1 for a fresh record.
			NextManualCreditId = 1;
			HasCredits = false;
			// Both timestamps start at the same fixed value, with unspecified DateTimeKind, rather
			// than at the current time. Every collection property is left null by this
			// constructor.
			HasCreditsLastModified = new DateTime(2020,1,1);
			CouponUpdatedAsOf = new DateTime(2020, 1, 1);
		}
		[Required]
		public string Id { get; set; }
		public string ETag { get; set; }
		[Required]
		public AggregateInfoModel AggregateInfo { get; set; }
		[Required]
		public int Earned { get; set; }
		[Required]
		public int Used { get; set; }
		[Required]
		public int Remaining { get; set; }
		[Required]
		public bool HasCredits { get; set; }
		[Required]
		public DateTime HasCreditsLastModified { get; set; }
		[Required]
		public DateTime CouponUpdatedAsOf { get; set; }
		public IEnumerable<string> InvoiceIds { get; set; }
		public IEnumerable<AccountCreditRemoteClientMonthlyCreditModel> RemoteClientMonthlyCredits { get; set; }
		public IEnumerable<AccountCreditProReferralCreditModel> ProReferralCredits { get; set; }
		public IEnumerable<AccountCreditManualCreditModel> ManualCredits { get; set; }
		public int NextManualCreditId { get; set; }
	}
}
