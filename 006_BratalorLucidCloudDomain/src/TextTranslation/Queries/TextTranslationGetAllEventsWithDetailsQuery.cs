/*
 * Wraps an events query. The handler runs it and then adds account and administrator details.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries
{
    public class TextTranslationGetAllEventsWithDetailsQuery
    {
        [Required]
        public TextTranslationGetAllEventsQuery Query { get; set; }
    }
}
