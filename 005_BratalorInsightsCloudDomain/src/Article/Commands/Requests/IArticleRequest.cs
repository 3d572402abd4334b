using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Article.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleCommand can carry.
    /// </summary>
    public interface IArticleRequest : IAggregateRequest
    {
    }
}
