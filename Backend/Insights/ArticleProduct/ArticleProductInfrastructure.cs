/*
 * Reads article products from the Insights store and persists them through the generic aggregate
 * repository. The get-all handler adds a predicate on combined distributor and product ids after
 * the convention filters.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleProduct;

public class ArticleProductReader : IArticleProductReader
{
    private readonly InsightsStore store;

    public ArticleProductReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById looks the article product up in the store by the query's id.
    /// </summary>
    public Task<ArticleProductModel> HandleAsync(ArticleProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ArticleProductModel>(store, query));

    /// <summary>The convention's filters, and the distributor product ids ("distributorId.productId").</summary>
    public Task<PagedResult<ArticleProductModel>> HandleAsync(ArticleProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleProductModel>(store, query, all => all.Where(m => query.DistributorProductIds == null || query.DistributorProductIds.Contains($"{m.DistributorId}.{m.ProductId}"))));
}

/// <summary>
/// All persistence comes from AggregateRepository over the Insights store.
/// </summary>
public class ArticleProductRepository : AggregateRepository<ArticleProductIdentifier, ArticleProductAggregate, ArticleProductModel>, IArticleProductRepository
{
    public ArticleProductRepository(InsightsStore store)
        : base(store)
    {
    }
}
