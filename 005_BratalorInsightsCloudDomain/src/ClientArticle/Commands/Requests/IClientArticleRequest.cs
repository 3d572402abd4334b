using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ClientArticleCommand can carry.
    /// </summary>
    public interface IClientArticleRequest : IAggregateRequest
    {
    }
}
