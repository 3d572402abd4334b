/*
 * Same shape as QuestionGetByIdQuery but without the Identifier attribute on Id, and Language is
 * still optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    public class QuestionGetByIdWithDetailsQuery
    {
        #region Properties

        [Required]
        public string Id { get; set; }

        public string Language { get; set; }

        #endregion
    }

}
