using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleTagCommand can carry.
    /// </summary>
    public interface IArticleTagRequest : IAggregateRequest
    {
    }
}
