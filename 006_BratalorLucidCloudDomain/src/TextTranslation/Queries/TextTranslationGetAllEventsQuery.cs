/*
 * Asks for the event history of one translation, named by language and id, with paging.
 * OrderReversed defaults to false and is passed unchanged to the event reader.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries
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
