/*
 * Result of the current-month remote-client progress query. It gives the Total linked this month,
 * the Remaining count below 16 floored at zero, and the window from CurrentMonth to Cutoff.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Models
{
	public class AccountCreditCurrentMonthRemoteClientProgressModel
	{
		[Required]
		public int Total { get; set; }

		public int Remaining { get; set; }

		[Required]
		public DateTime CurrentMonth { get; set; }

		[Required]
		public DateTime Cutoff { get; set; }
	}
}
