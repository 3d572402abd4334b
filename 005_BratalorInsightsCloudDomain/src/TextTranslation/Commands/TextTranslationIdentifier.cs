/*
 * Identifies a text translation by language and id, plus an optional ETag, through three
 * constructors. Identifier attributes tag Language with "Languages" and Id with
 * "TextTranslations". Id overrides the base property and is sealed against further overrides.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Commands
{
    public class TextTranslationIdentifier : AggregateIdentifier
    {
        public TextTranslationIdentifier()
        {
        }

        public TextTranslationIdentifier(string language, string id)
        {
            Language = language;
            Id = id;
        }

        public TextTranslationIdentifier(string language, string id, string eTag)
        {
            Language = language;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Languages")]
        public string Language { get; set; }

        [Identifier("TextTranslations")]
        public sealed override string Id { get; set; }
    }
}
