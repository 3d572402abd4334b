/*
 * Plain carrier for a template id, its integer version and a body string.
 */
namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Models
{
    public class PopulatedTextTemplateModel
    {
        public string TextTemplateId { get; set; }

        public int TextTemplateVersion { get; set; }

        public string Body { get; set; }
    }
}
