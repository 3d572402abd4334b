/*
 * Generates article tag ids, reads tags from the Insights store and persists them through the
 * generic aggregate repository. Ids come from the "ArticleTags" sequence, separate from the
 * article sequence.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleTag;

public class ArticleTagIdGenerator : IArticleTagIdGenerator
{
    private readonly IdSequence ids;

    public ArticleTagIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// Each call takes the next value of the "ArticleTags" sequence from IdSequence.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"ArticleTags");
}

public class ArticleTagReader : IArticleTagReader
{
    private readonly InsightsStore store;

    public ArticleTagReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById looks the tag up in the store by the query's id.
    /// </summary>
    public Task<ArticleTagModel> HandleAsync(ArticleTagGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ArticleTagModel>(store, query));

    /// <summary>
    /// No extra predicate is passed, so InsightsReading.Find's handling of the query is the whole
    /// result.
    /// </summary>
    public Task<PagedResult<ArticleTagModel>> HandleAsync(ArticleTagGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleTagModel>(store, query));
}

/// <summary>
/// Loading and saving come from AggregateRepository over the Insights store.
/// </summary>
public class ArticleTagRepository : AggregateRepository<ArticleTagIdentifier, ArticleTagAggregate, ArticleTagModel>, IArticleTagRepository
{
    public ArticleTagRepository(InsightsStore store)
        : base(store)
    {
    }
}
