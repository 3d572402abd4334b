/*
 * Wraps a required events query in a separate query type.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Queries
{
    public class TextTranslationGetAllEventsWithDetailsQuery
    {
        [Required]
        public TextTranslationGetAllEventsQuery Query { get; set; }
    }
}
