/*
 * Uses the same keys as the by-id query. The handler reads that email, then renders its template
 * with the stored placeholders.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Queries
{
	public class AccountEmailGetPopulatedEmailTemplateByIdQuery
	{
		[Required]
		public string AccountId { get; set; }

		[Identifier("AccountEmails")]
		public string Id { get; set; }
	}
}
