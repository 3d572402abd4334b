/*
 * Addresses a single translation by its language and id, each tagged with its collection
 * identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Queries
{
    public class TextTranslationGetByIdQuery
    {
        [Identifier("Languages")]
        public string Language { get; set; }

        [Identifier("TextTranslations")]
        public string Id { get; set; }
    }
}
