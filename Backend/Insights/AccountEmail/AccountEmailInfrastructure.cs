/*
 * Reads and writes account emails, which are kept under their account in the Insights store, and
 * hands out their ids. Ids are counted per account, so each account gets its own run starting at
 * 1. The lookup by id and the next-id query both take the account id from the query.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountEmail;

public class AccountEmailReader : IAccountEmailReader
{
    private readonly InsightsStore store;
    /// <summary>
    /// Holds the shared IdSequence that supplies the per-account email counter.
    /// </summary>
    private readonly IdSequence ids;

    public AccountEmailReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    /// <summary>By the email's own identifier: the query marks only its Id, and the emails are kept under their account.</summary>
    public Task<AccountEmailModel> HandleAsync(AccountEmailGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountEmailModel>(store, new AccountEmailIdentifier(query.AccountId, query.Id)));

    public Task<PagedResult<AccountEmailModel>> HandleAsync(AccountEmailGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountEmailModel>(store, query));

    /// <summary>
    /// The scope includes the account id, for example Accounts/12/AccountEmails. Its first call
    /// gives "1", and account 13 starts again at "1".
    /// </summary>
    public Task<string> HandleAsync(AccountEmailGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync($"Accounts/{query.AccountId}/AccountEmails");
}

/// <summary>
/// Writes emails through the generic aggregate repository into the Insights store.
/// </summary>
public class AccountEmailRepository : AggregateRepository<AccountEmailIdentifier, AccountEmailAggregate, AccountEmailModel>, IAccountEmailRepository
{
    public AccountEmailRepository(InsightsStore store)
        : base(store)
    {
    }
}
