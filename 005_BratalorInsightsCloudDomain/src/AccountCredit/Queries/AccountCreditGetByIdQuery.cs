/*
 * Selects one account credit record by its Required Id, tagged with the AccountCredits identifier
 * kind.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Queries
{
	public class AccountCreditGetByIdQuery
	{
		[Identifier("AccountCredits")]
		[Required]
		public string Id { get; set; }
	}
}
