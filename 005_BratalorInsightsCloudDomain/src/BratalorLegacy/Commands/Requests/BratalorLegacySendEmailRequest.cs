/*
 * Carries everything the legacy send-email handler needs: recipients, reply-to details, subject,
 * body, an HTML flag and one attachment given as Base64 text with its file name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BratalorLegacy.Commands.Requests
{
    public class BratalorLegacySendEmailRequest
    {
        [Required]
        public string ReplyToEmail { get; set; }
        [Required]
        public string ReplyToName { get; set; }
        /// <summary>
        /// Declared as IEnumerable, but the handler replaces it with a List of normalized
        /// addresses.
        /// </summary>
        [Required]
        public IEnumerable<string> To { get; set; }
        [Required]
        public string Subject { get; set; }
        [Required]
        public string Body { get; set; }
        /// <summary>
        /// A bool always holds a value, so an omitted IsHtmlBody is false and still passes
        /// Required.
        /// </summary>
        [Required]
        public bool IsHtmlBody { get; set; }
        [Required]
        public string Base64FileContent { get; set; }
        [Required]
        public string FileName { get; set; }
    }
}
