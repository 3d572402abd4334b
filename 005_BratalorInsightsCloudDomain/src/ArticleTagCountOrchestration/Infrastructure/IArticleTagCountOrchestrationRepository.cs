using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the ArticleTagCountOrchestration runs.
    /// </summary>
    public interface IArticleTagCountOrchestrationRepository : IOrchestrationSequentialRepository<ArticleTagCountOrchestrationIdentifier, ArticleTagCountOrchestrationModel>
    {
    }
}
