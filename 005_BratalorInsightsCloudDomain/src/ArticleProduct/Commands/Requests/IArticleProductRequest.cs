using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleProductCommand can carry.
    /// </summary>
    public interface IArticleProductRequest : IAggregateRequest
    {
    }
}
