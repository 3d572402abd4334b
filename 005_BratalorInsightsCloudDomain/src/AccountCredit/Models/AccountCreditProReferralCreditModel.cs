/*
 * One referral credit record: a related account's Id and name plus the credit Date, all marked
 * Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Models
{
	public class AccountCreditProReferralCreditModel
	{
		[Required]
		public string AccountId { get; set; }

		[Required]
		public DateTime Date { get; set; }

		[Required]
		public string AccountName { get; set; }
	}
}
