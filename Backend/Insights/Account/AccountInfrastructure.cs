/*
 * Handles account storage for the Insights service. Ids come from the shared IdSequence, reads go
 * through QueryFilter and InsightsReading over the Insights store, and writes go through the
 * generic aggregate repository. The list query filters and sorts in memory after the store lookup,
 * using Matches and then Sorted.
 */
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

    /// <summary>
    /// All accounts share one counter, so the first call gives "1" and the next gives "2". No
    /// pass-over list is given, so no number is skipped.
    /// </summary>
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

/// <summary>
/// Each filter in Matches passes when its query value is null. An account with no license or
/// referral fails the value filters on them, because a lifted comparison with null is false; for
/// example, setting ProReferredByDateOnOrAfter drops every account whose ProReferredBy is null.
/// HasPaidAddon counts an addon as paid when its id is anything but "free".
/// </summary>
public class AccountReader : IAccountReader
{
    private readonly InsightsStore store;

    public AccountReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountModel>(store, query));

    /// <summary>
    /// Find is given a function over the whole set of accounts. This function keeps the accounts
    /// that pass Matches and orders them by the query's sort.
    /// </summary>
    public Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountModel>(store, query, all => Sorted(all.Where(a => Matches(a, query)), query.Sort)));

    /// <summary>The filters on the license and the pro referral, which the models carry one level down.</summary>
    private static bool Matches(AccountModel a, AccountGetAllQuery q) =>
        (q.StripeCustomerId == null || a.License?.StripeCustomerId == q.StripeCustomerId)
        && (q.SubscriptionId == null || a.License?.SubscriptionId == q.SubscriptionId)
        && (q.HasSubscriptionId == null || !string.IsNullOrEmpty(a.License?.SubscriptionId) == q.HasSubscriptionId)
        && (q.LicenseStatus == null || a.License?.Status == q.LicenseStatus)
        && (q.LicenseStatuses == null || (a.License != null && q.LicenseStatuses.Contains(a.License.Status)))
        && (q.HasPaidAddon == null || (a.License?.Addons?.Any(x => x.Id != "free") == true) == q.HasPaidAddon)
        && (q.IsProfessional == null || (a.License?.IsProfessional == true) == q.IsProfessional)
        && (q.HasProReferredBy == null || (a.ProReferredBy != null) == q.HasProReferredBy)
        && (q.ProReferredByDateOnOrAfter == null || a.ProReferredBy?.Date >= q.ProReferredByDateOnOrAfter)
        && (q.ProReferredByDateBefore == null || a.ProReferredBy?.Date < q.ProReferredByDateBefore);

    /// <summary>
    /// An unset or unlisted sort keeps the order Find supplied. OrderBy is stable, so accounts with
    /// equal names or dates also keep that order.
    /// </summary>
    private static IEnumerable<AccountModel> Sorted(IEnumerable<AccountModel> accounts, AccountGetAllSortEnum? sort) => sort switch
    {
        AccountGetAllSortEnum.NameAsc => accounts.OrderBy(a => a.Name),
        AccountGetAllSortEnum.CreatedDateDesc => accounts.OrderByDescending(a => a.AggregateInfo.CreatedDate),
        AccountGetAllSortEnum.CreatedDateAsc => accounts.OrderBy(a => a.AggregateInfo.CreatedDate),
        _ => accounts,
    };

    /// <summary>
    /// Finds the accounts of the inner query, or of an empty query when none is given. It maps the
    /// page to its ids and carries the continuation token and count over unchanged.
    /// </summary>
    public Task<PagedResult<string>> HandleAsync(AccountGetAllIdsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountModel>(store, query.Query ?? new AccountGetAllQuery()) is var page
            ? new PagedResult<string> { Items = page.Items.Select(a => a.Id).ToList(), ContinuationToken = page.ContinuationToken, Count = page.Count } : null);

    /// <summary>
    /// A null or empty user id gives false without reading the store. Otherwise every document in
    /// Accounts is scanned until one has that UserId.
    /// </summary>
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
