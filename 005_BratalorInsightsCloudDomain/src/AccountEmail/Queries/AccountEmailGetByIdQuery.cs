/*
 * Selects one account email by the Required parent AccountId plus the email's own Id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Queries
{
	public class AccountEmailGetByIdQuery
	{
		[Required]
		public string AccountId { get; set; }

		[Identifier("AccountEmails")]
		public string Id { get; set; }
	}
}
