/*
 * Names one translation by language and id. The query handler passes it to the reader unchanged.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries
{
    public class TextTranslationGetByIdQuery
    {
        [Identifier("Languages")]
        public string Language { get; set; }

        [Identifier("TextTranslations")]
        public string Id { get; set; }
    }
}
