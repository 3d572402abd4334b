/*
 * Lists the emails of one account, with AccountId Required and optional page parameters.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Queries
{
	[Identifier("AccountEmails")]
	public class AccountEmailGetAllQuery
	{
		[Required]
		public string AccountId { get; set; }

		public PageParametersModel PageParameters { get; set; }
	}
}
