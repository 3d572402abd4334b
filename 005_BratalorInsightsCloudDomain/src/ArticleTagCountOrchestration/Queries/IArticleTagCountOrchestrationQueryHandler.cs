using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the ArticleTagCountOrchestration runs.
    /// </summary>
    public interface IArticleTagCountOrchestrationQueryHandler : IOrchestrationQueryHandler<ArticleTagCountOrchestrationModel>
    {
    }
}
