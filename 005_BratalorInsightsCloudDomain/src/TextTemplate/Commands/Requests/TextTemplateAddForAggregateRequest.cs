/*
 * Creation payload for the aggregate, which the command handler builds from a normalized body and
 * the placeholders extracted from it; Placeholders has no Required attribute.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
    public class TextTemplateAddForAggregateRequest : ITextTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Body { get; set; }
        public IEnumerable<string> Placeholders { get; set; }
    }
}
