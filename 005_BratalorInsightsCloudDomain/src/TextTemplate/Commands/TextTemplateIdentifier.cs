/*
 * Identifier for a text template: the Id, optionally with the ETag that change and archive
 * commands require; the sealed Id override carries the TextTemplates collection attribute and
 * blocks further overrides.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands
{
    public class TextTemplateIdentifier : AggregateIdentifier
    {
        public TextTemplateIdentifier()
        {
        }
        public TextTemplateIdentifier(string id)
        {
            Id = id;
        }
        public TextTemplateIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [IdentifierAttribute("TextTemplates")]
        public sealed override string Id { get; set; }
    }
}
