using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the ArticleTagCountOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IArticleTagCountOrchestrationReader : IOrchestrationSequentialReader<ArticleTagCountOrchestrationModel>
    {
    }
}
