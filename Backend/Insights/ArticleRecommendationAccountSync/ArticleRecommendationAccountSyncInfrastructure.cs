/*
 * Reads article recommendation account sync records from the Insights store and persists them
 * through the generic aggregate repository. The reader adds no filtering of its own beyond what
 * QueryFilter and InsightsReading do with each query.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleRecommendationAccountSync;

public class ArticleRecommendationAccountSyncReader : IArticleRecommendationAccountSyncReader
{
    private readonly InsightsStore store;

    public ArticleRecommendationAccountSyncReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById looks the record up in the store by the query's id and wraps the result
    /// in a finished task.
    /// </summary>
    public Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ArticleRecommendationAccountSyncModel>(store, query));

    /// <summary>
    /// No extra predicate is given, so InsightsReading.Find alone decides the filtering and paging
    /// of the result.
    /// </summary>
    public Task<PagedResult<ArticleRecommendationAccountSyncModel>> HandleAsync(ArticleRecommendationAccountSyncGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleRecommendationAccountSyncModel>(store, query));
}

/// <summary>
/// Loading and saving come from AggregateRepository, over the same store the reader uses.
/// </summary>
public class ArticleRecommendationAccountSyncRepository : AggregateRepository<ArticleRecommendationAccountSyncIdentifier, ArticleRecommendationAccountSyncAggregate, ArticleRecommendationAccountSyncModel>, IArticleRecommendationAccountSyncRepository
{
    public ArticleRecommendationAccountSyncRepository(InsightsStore store)
        : base(store)
    {
    }
}
