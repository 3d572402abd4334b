/*
 * One manual credit entry, with a required Id, Date and Memo and an optional administrator
 * summary. AccountCreditModel keeps a list of these next to NextManualCreditId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Models
{
	public class AccountCreditManualCreditModel
	{
		[Required]
		public string Id { get; set; }

		[Required]
		public DateTime Date { get; set; }
		
		public AdministratorSummaryModel Administrator { get; set; }
		
		[Required]
		public string Memo { get; set; }
	}
}
