/*
 * Gives article recommendation orchestrations a reader and a repository on the Insights store.
 * Both delegate everything to the shared orchestration base classes.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleRecommendationOrchestration;

/// <summary>
/// All query handlers are inherited from InsightsOrchestrationReader. The store is passed straight
/// to it.
/// </summary>
public class ArticleRecommendationOrchestrationReader : InsightsOrchestrationReader<ArticleRecommendationOrchestrationIdentifier, ArticleRecommendationOrchestrationModel>, IArticleRecommendationOrchestrationReader
{
    public ArticleRecommendationOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Persistence is inherited from OrchestrationRepository, over the same store the reader uses.
/// </summary>
public class ArticleRecommendationOrchestrationRepository : OrchestrationRepository<ArticleRecommendationOrchestrationIdentifier, ArticleRecommendationOrchestrationModel>, IArticleRecommendationOrchestrationRepository
{
    public ArticleRecommendationOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
