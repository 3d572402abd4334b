/*
 * Payload that sets only the archived flag, applied without touching body or placeholders.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
	public class TextTemplateChangeArchivedRequest : ITextTemplateRequest, IAggregateRequest
	{
        [Required]
		public bool Archived { get; set; }
	}
}
