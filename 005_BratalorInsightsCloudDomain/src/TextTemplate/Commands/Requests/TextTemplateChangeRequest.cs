/*
 * Client-facing change payload holding body and archived flag; the handler recomputes the
 * placeholders from the new body.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
    public class TextTemplateChangeRequest : ITextTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Body { get; set; }
        [Required]
        public bool Archived { get; set; }
    }
}
