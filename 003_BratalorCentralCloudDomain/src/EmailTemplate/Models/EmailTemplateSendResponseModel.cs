/*
 * Results of rendering and sending: the rendered subject and body with the template id and the
 * version they came from, plus the recipients echoed back after a send.
 */
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Models
{
    public class EmailTemplateSendResponseModel
    {
        public PopulatedEmailTemplateModel PopulatedEmailTemplate { get; set; }
        public IEnumerable<string> To { get; set; }
    }

    public class PopulatedEmailTemplateModel
    {
        public string EmailTemplateId { get; set; }
        public int EmailTemplateVersion { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
