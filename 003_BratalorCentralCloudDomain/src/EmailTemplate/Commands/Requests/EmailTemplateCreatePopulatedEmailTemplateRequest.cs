/*
 * Input for rendering a template with values; a null Version fetches the template by id alone.
 * ClearMissingPlaceHolders defaults to true, which removes tokens that get no value, while false
 * leaves them as "{{name}}". During rendering, the dictionary is replaced by a filtered copy.
 */
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateCreatePopulatedEmailTemplateRequest: IEmailTemplateRequest
    {
        public EmailTemplateCreatePopulatedEmailTemplateRequest()
        {
            ClearMissingPlaceHolders = true;
        }
        public Dictionary<string, string> PlaceholderDictionary { get; set; }
        public int? Version { get; set; }
        public bool ClearMissingPlaceHolders { get; set; }
    }
}
