/*
 * Names one translation by language code and text id, with an ETag for change commands. The
 * Identifier attributes use the same collection names as the aggregate and the queries.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands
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
