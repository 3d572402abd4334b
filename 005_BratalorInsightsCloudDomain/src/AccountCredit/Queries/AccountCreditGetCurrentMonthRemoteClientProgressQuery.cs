/*
 * Names the account whose remote-client progress for the current month is requested.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Queries
{ 
	public class AccountCreditGetCurrentMonthRemoteClientProgressQuery
	{
		[Required]
		public string Id { get; set; }
	}
}
