/*
 * Input for creating an account email: a template reference and placeholder key-value pairs. The
 * aggregate constructor turns the template into an entity, throwing when it is null, and keeps the
 * dictionary.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests
{
	public class AccountEmailCreateRequest : IAccountEmailRequest, IAggregateRequest
	{
		public EmailTemplateReferenceModel EmailTemplate{ get; set; }

		public Dictionary<string, string> PlaceholderDictionary { get; set; }
	}
}
