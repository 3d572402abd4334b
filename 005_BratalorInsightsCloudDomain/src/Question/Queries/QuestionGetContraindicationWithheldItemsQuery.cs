/*
 * Query input holding two required strings, checked by data annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    public class QuestionGetContraindicationWithheldItemsQuery
    {
        /// <summary>
        /// Validation rejects null, empty or whitespace-only values for both properties.
        /// </summary>
        [Required]
        public string Id { set; get; }

        [Required]
        public string Result { get; set; }
    }
}
