/*
 * Lists translations within one language, optionally restricted to given Ids. The class carries
 * the "TextTranslations" identifier. Paged defaults to true, and IsMachineTranslation is nullable
 * so it can be left unset.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Queries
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
