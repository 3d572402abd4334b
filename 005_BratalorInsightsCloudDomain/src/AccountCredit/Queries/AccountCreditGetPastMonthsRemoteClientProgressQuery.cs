/*
 * Names the account whose remote-client progress over past months is requested.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Queries
{ 
	public class AccountCreditGetPastMonthsRemoteClientProgressQuery
	{
		[Required]
		public string Id { get; set; }
	}
}
