/*
 * Reads article recommendations from the Insights store and persists them through the generic
 * aggregate repository. Neither handler adds logic of its own: lookups go through QueryFilter and
 * lists through InsightsReading.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleRecommendation;

public class ArticleRecommendationReader : IArticleRecommendationReader
{
    private readonly InsightsStore store;

    public ArticleRecommendationReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById looks the recommendation up in the store by the query's id.
    /// </summary>
    public Task<ArticleRecommendationModel> HandleAsync(ArticleRecommendationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ArticleRecommendationModel>(store, query));

    /// <summary>
    /// No extra predicate is passed, so the list is whatever InsightsReading.Find returns for the
    /// query.
    /// </summary>
    public Task<PagedResult<ArticleRecommendationModel>> HandleAsync(ArticleRecommendationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleRecommendationModel>(store, query));
}

/// <summary>
/// This class only fixes the identifier, aggregate and model types for AggregateRepository.
/// </summary>
public class ArticleRecommendationRepository : AggregateRepository<ArticleRecommendationIdentifier, ArticleRecommendationAggregate, ArticleRecommendationModel>, IArticleRecommendationRepository
{
    public ArticleRecommendationRepository(InsightsStore store)
        : base(store)
    {
    }
}
