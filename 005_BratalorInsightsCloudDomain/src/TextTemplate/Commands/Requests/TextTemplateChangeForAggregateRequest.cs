/*
 * Change payload built by the handler, which adds extracted placeholders to the client's body and
 * archived flag before the aggregate validates them again.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
    public class TextTemplateChangeForAggregateRequest : ITextTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Body { get; set; }
        public IEnumerable<string> Placeholders { get; set; }
        [Required]
        public bool Archived { get; set; }
    }
}
