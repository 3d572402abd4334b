/*
 * Reads account credits from the Insights store; no repository or id generator is declared here. A
 * list runs InsightsReading.Find and then keeps documents whose last-modified date falls in the
 * blob date range. The lower bound is inclusive and the upper exclusive, so a document changed
 * exactly at BlobModifiedBefore is left out.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Models;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountCredit;

public class AccountCreditReader : IAccountCreditReader
{
    private readonly InsightsStore store;

    public AccountCreditReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Looks up one credit by passing the whole query to QueryFilter.GetById as the identifier.
    /// </summary>
    public Task<AccountCreditModel> HandleAsync(AccountCreditGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountCreditModel>(store, query));

    /// <summary>The convention's filters, and the blob dates: a document's last change.</summary>
    public Task<PagedResult<AccountCreditModel>> HandleAsync(AccountCreditGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountCreditModel>(store, query, all => all.Where(m =>
            (query.BlobModifiedOnOrAfter == null || m.AggregateInfo.LastModifiedDate >= query.BlobModifiedOnOrAfter)
            && (query.BlobModifiedBefore == null || m.AggregateInfo.LastModifiedDate < query.BlobModifiedBefore))));
}
