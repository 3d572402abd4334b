/*
 * One monthly remote-client credit record: a required Id, the Month it belongs to and that month's
 * Total.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Models
{
	public class AccountCreditRemoteClientMonthlyCreditModel
	{
		[Required]
		public string Id { get; set; }

		[Required]
		public DateTime Month { get; set; }

		[Required]
		public int Total { get; set; }
	}
}
