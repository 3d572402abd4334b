/*
 * Read model of an account email: account and email ids, ETag and aggregate info, plus the
 * template reference and placeholders. AccountEmailQueryHandler reads EmailTemplate.Id,
 * EmailTemplate.Version and PlaceholderDictionary from it to render the template.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Models
{
	public class AccountEmailModel : IAggregateModel
	{
		public string AccountId { get; set; }

		public string Id { get; set; }

		public string ETag { get; set; }

		public AggregateInfoModel AggregateInfo { get; set; }

		public EmailTemplateReferenceModel EmailTemplate { get; set; }

		public Dictionary<string, string> PlaceholderDictionary { get; set; }
	}
}
