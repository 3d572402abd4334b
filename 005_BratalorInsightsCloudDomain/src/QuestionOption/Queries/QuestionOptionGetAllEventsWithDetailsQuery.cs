/*
 * Wraps a required QuestionOptionGetAllEventsQuery for the with-details form of the events lookup.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
    public class QuestionOptionGetAllEventsWithDetailsQuery
    {
        [Required]
        public QuestionOptionGetAllEventsQuery Query { get; set; }
    }
}
