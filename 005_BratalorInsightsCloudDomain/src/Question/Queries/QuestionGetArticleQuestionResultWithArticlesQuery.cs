/*
 * Pairs a question id with a result string, and validation rejects the request if either is null,
 * empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    public class QuestionGetArticleQuestionResultWithArticlesQuery
    {
        #region Properties

        [Required]
        public string Id { get; set; }

        [Required]
        public string Result { get; set; }

        #endregion
    }

}
