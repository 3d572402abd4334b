/*
 * Lists the translations of one language, optionally narrowed to given Ids or by the
 * machine-translation flag. Paged defaults to true, and setting it to false makes the handler
 * gather every page itself.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries
{
    [Identifier("TextTranslations")]
    public class TextTranslationGetAllQuery
    {
        public TextTranslationGetAllQuery()
        {
            Paged = true;
        }

        [Identifier("Languages")]
        public string Language { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public bool Paged { get; set; }

        public bool? IsMachineTranslation { get; set; }
    }
}
