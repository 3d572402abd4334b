using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests
{
    /// <summary>
    /// Required QuestionId and result to do the change
    /// </summary>
    public class ArticleQuestionResultChangeArticleIdsRequest : IArticleQuestionResultRequest
    {
        /// <summary>
        /// Id of the question, required so we know which question & result to change the list of ArticleIds to
        /// </summary>
        [Required]
        public string QuestionId { get; set; }
        
        /// <summary>
        /// Result that is a key to an option or the option that will be shown
        /// </summary>
        [Required]
        public string Result { get; set; }

        /// <summary>
        /// List of article Ids the question &amp; result will point to. System to search articles based on this list for 1 question &amp; result
        /// </summary>
        public IEnumerable<string> ArticleIds { get; set; }
    }
}
