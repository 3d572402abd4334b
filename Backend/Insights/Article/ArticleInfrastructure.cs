/*
 * Supplies article id generation, reading and versioned storage over the Insights store. Ids come
 * from the "Articles" sequence. Reads cover the current article, one stored version, and a
 * filtered list in which the Published value is computed before filtering.
 */
using Backend.Host;
using Backend.Insights.Common;
using Backend.Insights.Orchestration;
using Backend.Lucid;
using Bratalor.Insights.Cloud.Domain.Article.Aggregate;
using Bratalor.Insights.Cloud.Domain.Article.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Article.Commands;
using Bratalor.Insights.Cloud.Domain.Article.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Article;

public class ArticleIdGenerator : IArticleIdGenerator
{
    private readonly IdSequence ids;

    public ArticleIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// Each call asks the shared IdSequence for the next value of the "Articles" sequence.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Articles");
}

public class ArticleReader : IArticleReader
{
    private readonly InsightsStore store;

    public ArticleReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<ArticleModel> HandleAsync(ArticleGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ArticleModel>(store, query));

    public Task<ArticleModel> HandleAsync(ArticleGetByIdAndVersionQuery query, CancellationToken cancellationToken = default)
    {
        // Each version is kept by the repository at Articles/{id}/Versions/{version} (the query names no Versions segment).
        var path = $"Articles/{query.Id}/Versions/{query.Version}";
        // A missing version raises ObjectNotFoundException naming the full path. Otherwise the
        // stored JSON content is turned into the article model.
        return Task.FromResult(StoreJson.ToObject<ArticleModel>((store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.")).Content));
    }

    /// <summary>Published is calculated on read from PublishDate (at query.UtcNow), so it is tested on the calculated value.</summary>
    public Task<PagedResult<ArticleWithoutBodyModel>> HandleAsync(ArticleGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleWithoutBodyModel>(store, LucidQuery.Without(query, nameof(query.Published)), all => all.Where(a =>
        {
            // AddProperties runs on every candidate before the test, so Published reflects
            // query.UtcNow rather than any stored value. The convention is given the query without
            // Published so it does not filter on that stale field.
            ArticlePropertyCalculator.AddProperties(a, query.UtcNow);
            // ExcludeIds drops the listed articles. A null Published filter keeps articles whether
            // or not they are published.
            return (query.ExcludeIds == null || !query.ExcludeIds.Contains(a.Id)) && (query.Published == null || a.Published == query.Published);
        })));
}

/// <summary>
/// VersionedRepository holds the versions that the version query reads back.
/// </summary>
public class ArticleRepository : VersionedRepository<ArticleIdentifier, ArticleAggregate, ArticleModel>, IArticleRepository
{
    public ArticleRepository(InsightsStore store)
        : base(store)
    {
    }
}
