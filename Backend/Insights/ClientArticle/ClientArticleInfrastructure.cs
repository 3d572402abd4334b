/*
 * Reads and stores client articles in the Insights store through the shared helpers. Neither class
 * adds logic of its own. Lookups go by identifier, listings follow the query's own filters and
 * paging, and saving comes from the generic aggregate repository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ClientArticle;

public class ClientArticleReader : IClientArticleReader
{
    private readonly InsightsStore store;

    public ClientArticleReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Looks the article up by the query's identifier; the work is synchronous.
    /// </summary>
    public Task<ClientArticleModel> HandleAsync(ClientArticleGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientArticleModel>(store, query));

    /// <summary>
    /// No extra filter is passed, so paged queries use the store's own query, and Paged set to
    /// false returns every match.
    /// </summary>
    public Task<PagedResult<ClientArticleModel>> HandleAsync(ClientArticleGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ClientArticleModel>(store, query));
}

/// <summary>
/// Storage comes from the generic base, which is given no request type.
/// </summary>
public class ClientArticleRepository : AggregateRepository<ClientArticleIdentifier, ClientArticleAggregate, ClientArticleModel>, IClientArticleRepository
{
    public ClientArticleRepository(InsightsStore store)
        : base(store)
    {
    }
}
