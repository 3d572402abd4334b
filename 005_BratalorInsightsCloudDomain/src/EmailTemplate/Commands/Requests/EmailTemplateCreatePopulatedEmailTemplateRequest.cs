using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    /// <summary>
    /// Input for filling in a template. Keys that are not placeholders of the template are ignored.
    /// </summary>
    public class EmailTemplateCreatePopulatedEmailTemplateRequest : IEmailTemplateRequest, IAggregateRequest
    {
        public EmailTemplateCreatePopulatedEmailTemplateRequest()
        {
            // By default, placeholders with no supplied value are removed from the output.
            this.ClearMissingPlaceHolders = true;
        }

        public Dictionary<string, string> PlaceholderDictionary { get; set; }

        /// <summary>
        /// If this is null, the template is read by id without a version.
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// Get or set a value that determines if missing place holders should be cleared from the populated template.
        /// </summary>
        public bool ClearMissingPlaceHolders { get; set; }

        public string Language { get; set; }
    }
}
