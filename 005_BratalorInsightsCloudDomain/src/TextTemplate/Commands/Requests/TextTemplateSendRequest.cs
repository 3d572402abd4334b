/*
 * Inputs for sending a filled template to the recipient in To; the handler turns them into a
 * populate request that keeps its default, so missing placeholders are blanked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
    public class TextTemplateSendRequest : ITextTemplateRequest, IAggregateRequest
    {
        public Dictionary<string, string> PlaceholderDictionary { get; set; }
        public int? Version { get; set; }
        [Required]
        public string To { get; set; }
        public string Language { get; set; }
    }
}
