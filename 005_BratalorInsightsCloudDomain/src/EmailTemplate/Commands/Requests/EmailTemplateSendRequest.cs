/*
 * Input for sending a template: values for its placeholders, an optional version and language that
 * choose the template, and the recipient addresses in To, marked Required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateSendRequest : IEmailTemplateRequest, IAggregateRequest
    {
        public Dictionary<string, string> PlaceholderDictionary { get; set; }

        public int? Version { get; set; }

        [Required]
        public IEnumerable<string> To { get; set; }

        public string Language { get; set; }
    }
}
