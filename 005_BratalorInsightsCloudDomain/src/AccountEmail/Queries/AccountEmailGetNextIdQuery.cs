/*
 * Asks for the next email id under one account; the create handler sends it before every insert
 * attempt.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Queries
{
	[Identifier("AccountEmails")]
	public class AccountEmailGetNextIdQuery
	{
		[Required]
		public string AccountId { get; set; }
	}
}
