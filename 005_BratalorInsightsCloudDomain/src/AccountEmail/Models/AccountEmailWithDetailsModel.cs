/*
 * Pairs a stored account email with its rendered template, as returned by the populated-template
 * query.
 */
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Models
{
	public class AccountEmailWithDetailsModel
	{
		public AccountEmailModel AccountEmail { get; set; }
		public PopulatedEmailTemplateModel PopulatedEmailTemplate { get; set; }
	}
}
