using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{
    /// <summary>
    /// QuestionOptionGroup query AggregateEvent
    /// </summary>
    public class QuestionOptionGroupGetAllEventsWithDetailsQuery
    {
        /// <summary>
        /// Gets or sets the event query.
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        [Required]
        public QuestionOptionGroupGetAllEventsQuery Query { get; set; }
    }
}
