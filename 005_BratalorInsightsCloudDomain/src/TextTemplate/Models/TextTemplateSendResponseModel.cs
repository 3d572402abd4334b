/*
 * Pairs a PopulatedTextTemplateModel with a To string, neither carrying validation attributes.
 */
namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Models
{
    public class TextTemplateSendResponseModel
    {
        public PopulatedTextTemplateModel PopulatedTextTemplate { get; set; }

        public string To { get; set; }
    }
}
