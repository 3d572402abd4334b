/*
 * Paging plus optional lower and upper bounds on blob modification time, for listing account
 * credit records.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Queries
{
	[Identifier("AccountCredits")]
	public class AccountCreditGetAllQuery
	{
		public PageParametersModel PageParameters { get; set; }
		public DateTime? BlobModifiedOnOrAfter { get; set; }
		public DateTime? BlobModifiedBefore { get; set; }
	}
}
