using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate;
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Account;

public class AccountIdGenerator : IAccountIdGenerator
{
    private readonly IdSequence ids;

    public AccountIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts");
}

public class AccountLoginReader : IAccountLoginReader
{
    private readonly InsightsStore store;

    public AccountLoginReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<AccountLoginEntryModel>> HandleAsync(AccountGetAllAccountLoginQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountLoginEntryModel>(store, query));
}

public class AccountReader : IAccountReader
{
    private readonly InsightsStore store;

    public AccountReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountModel>(store, query));

    public Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountModel>(store, query));

    public Task<PagedResult<string>> HandleAsync(AccountGetAllIdsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountModel>(store, query.Query ?? new AccountGetAllQuery()) is var page
            ? new PagedResult<string> { Items = page.Items.Select(a => a.Id).ToList(), ContinuationToken = page.ContinuationToken, Count = page.Count } : null);

    public Task<bool> HandleAsync(AccountIsUserInAnyAccountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(!string.IsNullOrEmpty(query.UserId) && QueryFilter.All<AccountModel>(store, "Accounts").Any(a => a.UserId == query.UserId));
}

public class AccountRepository : AggregateRepository<AccountIdentifier, AccountAggregate, AccountModel, IAccountRequest>, IAccountRepository
{
    public AccountRepository(InsightsStore store)
        : base(store)
    {
    }
}
