/*
 * Reads and writes account services in the Insights store. A single service is read by id and a
 * list through the shared reading helpers, with no filter of this file's own. Writes go through
 * the generic aggregate repository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountService.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountService.Commands;
using Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountService.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;
using Bratalor.Insights.Cloud.Domain.AccountService.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountService;

public class AccountServiceReader : IAccountServiceReader
{
    private readonly InsightsStore store;

    public AccountServiceReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The query is passed whole to QueryFilter.GetById as the identifier.
    /// </summary>
    public Task<AccountServiceModel> HandleAsync(AccountServiceGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountServiceModel>(store, query));

    /// <summary>
    /// The page is returned as InsightsReading.Find builds it, with no extra filtering or sorting
    /// here.
    /// </summary>
    public Task<PagedResult<AccountServiceModel>> HandleAsync(AccountServiceGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountServiceModel>(store, query));
}

/// <summary>
/// Service aggregates are written to the Insights store, the same store type the reader is given.
/// </summary>
public class AccountServiceRepository : AggregateRepository<AccountServiceIdentifier, AccountServiceAggregate, AccountServiceModel>, IAccountServiceRepository
{
    public AccountServiceRepository(InsightsStore store)
        : base(store)
    {
    }
}
