/*
 * Asks for the events of one translation, addressed by language and id and paged through
 * PageParameters. The class carries the "Events" identifier, and OrderReversed starts false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Queries
{
    [Identifier("Events")]
    public class TextTranslationGetAllEventsQuery
    {
        public TextTranslationGetAllEventsQuery()
        {
            OrderReversed = false;
        }

        [Identifier("Languages")]
        public string Language { get; set; }

        [Identifier("TextTranslations")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
