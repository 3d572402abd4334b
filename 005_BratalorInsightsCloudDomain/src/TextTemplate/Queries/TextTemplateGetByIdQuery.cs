/*
 * Selects the current template by Id; Language picks the translation applied to its body.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Queries
{
    public class TextTemplateGetByIdQuery
    {
        [Identifier("TextTemplates")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}
