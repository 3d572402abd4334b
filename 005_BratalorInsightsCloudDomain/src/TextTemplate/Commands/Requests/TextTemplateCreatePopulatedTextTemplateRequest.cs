/*
 * Inputs for filling a template: placeholder values keyed by name, an optional version (the
 * handler uses the by-id query when it is null), a language, and whether unmatched placeholders
 * are blanked, which the constructor sets to true.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
    public class TextTemplateCreatePopulatedTextTemplateRequest : ITextTemplateRequest, IAggregateRequest
    {
        public TextTemplateCreatePopulatedTextTemplateRequest()
        {
            ClearMissingPlaceHolders = true;
        }

        public Dictionary<string, string> PlaceholderDictionary { get; set; }
        public int? Version { get; set; }
        public bool ClearMissingPlaceHolders { get; set; }
        public string Language { get; set; }
    }
}
