using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests
{
    /// <summary>
    /// Request to link one article to a question result.
    /// </summary>
    public class ArticleQuestionResultCreateRequest : IArticleQuestionResultRequest
    {

        /// <summary>
        /// Defaults to not validated, so the create handler checks the question, result and article
        /// unless the caller sets this flag.
        /// </summary>
        public ArticleQuestionResultCreateRequest()
        {
            this.IsValidationCompleted = false;
        }

        /// <summary>
        /// Id of the question
        /// </summary>
        [Required]
        public string QuestionId { get; set; }

        /// <summary>
        /// Result to search for articles
        /// </summary>
        [Required]
        public string Result { get; set; }

        /// <summary>
        /// The id of the article
        /// </summary>
        [Required]
        public string ArticleId { get; set; }

        /// <summary>
        /// used to mark request coming from outside in this case they HAVE NOT completed validation
        /// will default to false because we cannot trust a request from anywhere
        /// </summary>
        [Required]
        public bool IsValidationCompleted { get; set; }

    }

}
