/*
 * Holds a result plus article ids for one question. The handler checks Result and the question id,
 * then forwards both, with ArticleIds as given, to the article question result handler.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    public class QuestionResultChangeArticleQuestionResultArticleIdsRequest : IQuestionRequest
    {
        [Required]
        public string Result { get; set; }

        public IEnumerable<string> ArticleIds { get; set; }
    }
}
