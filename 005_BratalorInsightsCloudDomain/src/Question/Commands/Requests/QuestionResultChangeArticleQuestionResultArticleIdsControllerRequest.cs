/*
 * Carries only ArticleIds; unlike QuestionResultChangeArticleQuestionResultArticleIdsRequest it
 * has no Result field and no validation attribute.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    public class QuestionResultChangeArticleQuestionResultArticleIdsControllerRequest : IQuestionRequest
    {
        public IEnumerable<string> ArticleIds { get; set; }
    }
}
