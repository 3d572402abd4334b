/*
 * Wraps a QuestionGetAllEventsQuery, and [Required] makes data-annotation validation reject a
 * request whose Query is null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    public class QuestionGetAllEventsWithDetailsQuery
    {
        #region Properties

        [Required]
        public QuestionGetAllEventsQuery Query { get; set; }

        #endregion
    }

}
