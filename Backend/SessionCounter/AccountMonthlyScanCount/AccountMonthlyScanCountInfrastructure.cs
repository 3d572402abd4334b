/*
 * Reads and stores an account's monthly scan counts in SessionCounterStore, where each document
 * lies under Programs/{programId}/Accounts/{accountId}/. The reader rebuilds the three-part
 * identifier for single lookups. It lists through Pages.NewestFirst and then Pages.Page, and it
 * draws the next month id from an IdSequence key scoped to the account. The repository leaves
 * persistence to AggregateRepository.
 */
using Backend.Host;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.SessionCounter.AccountMonthlyScanCount;

/// <summary>An account's monthly counts within a program, newest month first.</summary>
public class AccountMonthlyScanCountReader : IAccountMonthlyScanCountReader
{
    private readonly SessionCounterStore store;
    private readonly IdSequence ids;

    public AccountMonthlyScanCountReader(SessionCounterStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetByIdQuery query) =>
        Task.FromResult(QueryFilter.GetById<AccountMonthlyScanCountModel>(store, new AccountMonthlyScanCountIdentifier(query.ProgramId, query.AccountId, query.Id)));

    /// <summary>
    /// The trailing slash in the prefix keeps account 1 from matching account 12's documents.
    /// Documents are ordered by numeric month id, highest first, and then cut to one page by
    /// PageParameters.
    /// </summary>
    public Task<PagedResult<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllQuery query) =>
        Task.FromResult(Pages.Page<AccountMonthlyScanCountModel>(
            Pages.NewestFirst(store, "AccountMonthlyScanCounts", $"Programs/{query.ProgramId}/Accounts/{query.AccountId}/"), query.PageParameters));

    /// <summary>
    /// The key names both program and account, so each account's ids count up independently of
    /// every other account's.
    /// </summary>
    public Task<string> HandleAsync(AccountMonthlyScanCountGetNextIdQuery query) =>
        ids.NextAsync($"Programs/{query.ProgramId}/Accounts/{query.AccountId}/AccountMonthlyScanCounts");
}

public class AccountMonthlyScanCountRepository : AggregateRepository<AccountMonthlyScanCountIdentifier, AccountMonthlyScanCountAggregate, AccountMonthlyScanCountModel>, IAccountMonthlyScanCountRepository
{
    public AccountMonthlyScanCountRepository(SessionCounterStore store)
        : base(store)
    {
    }
}
