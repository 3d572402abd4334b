using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleTagCountOrchestrationCommand can carry.
    /// </summary>
    public interface IArticleTagCountOrchestrationRequest : IAggregateRequest
    {
    }
}
