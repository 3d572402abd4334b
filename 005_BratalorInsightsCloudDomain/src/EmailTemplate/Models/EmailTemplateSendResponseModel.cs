/*
 * Holds the response for sending an email template: the filled-in subject and body for one
 * template id and version, plus the recipients in To.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Models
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
