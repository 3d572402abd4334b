using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Article.Aggregate;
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
        // Only the current version is kept: an older one is not found.
        var article = QueryFilter.GetById<ArticleModel>(store, query);
        if (article.AggregateInfo.Version != query.Version)
            throw new ObjectNotFoundException($"Articles/{query.Id} version {query.Version} was not found.");
        return Task.FromResult(article);
    }

    public Task<PagedResult<ArticleWithoutBodyModel>> HandleAsync(ArticleGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleWithoutBodyModel>(store, query, all => all.Where(a => query.ExcludeIds == null || !query.ExcludeIds.Contains(a.Id))));
}

public class ArticleRepository : AggregateRepository<ArticleIdentifier, ArticleAggregate, ArticleModel>, IArticleRepository
{
    public ArticleRepository(InsightsStore store)
        : base(store)
    {
    }
}
