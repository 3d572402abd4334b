/*
 * Provides the article tag count orchestration's reader and repository on the Insights store. Both
 * rely entirely on the shared orchestration base classes.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleTagCountOrchestration;

/// <summary>
/// Query handlers are inherited from InsightsOrchestrationReader. The constructor only forwards the
/// store.
/// </summary>
public class ArticleTagCountOrchestrationReader : InsightsOrchestrationReader<ArticleTagCountOrchestrationIdentifier, ArticleTagCountOrchestrationModel>, IArticleTagCountOrchestrationReader
{
    public ArticleTagCountOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Persistence comes from OrchestrationRepository, over the same store the reader uses.
/// </summary>
public class ArticleTagCountOrchestrationRepository : OrchestrationRepository<ArticleTagCountOrchestrationIdentifier, ArticleTagCountOrchestrationModel>, IArticleTagCountOrchestrationRepository
{
    public ArticleTagCountOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
