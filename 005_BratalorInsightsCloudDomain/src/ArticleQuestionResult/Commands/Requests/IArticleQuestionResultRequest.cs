using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleQuestionResultCommand can carry.
    /// </summary>
    public interface IArticleQuestionResultRequest : IAggregateRequest
    {
    }
}
