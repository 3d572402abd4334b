/*
 * One month's count of remote clients linked to an account, one item per month in the past-months
 * progress result.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Models
{
	public class AccountCreditPastMonthRemoteClientProgressModel
	{
		[Required]
		public int Total { get; set; }

		[Required]
		public DateTime Month { get; set; }
	}
}
