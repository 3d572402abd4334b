// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): accounts of the SalesforceStore.
using Bratalor.Salesforce.Domain.Account.Commands;
using Bratalor.Salesforce.Domain.Account.Commands.Requests;
using Bratalor.Salesforce.Domain.Account.Models;
using Bratalor.Salesforce.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Salesforce.Domain.Account;

/// <summary>
/// Runs under store.Lock. A null customer id lists every account. The metrics command stores a JSON
/// copy of the request, replacing earlier metrics. An unknown id throws ObjectNotFoundException.
/// </summary>
public class InMemoryAccountWebClient : IAccountWebClient
{
    private readonly SalesforceStore store;

    public InMemoryAccountWebClient(SalesforceStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<AccountSummaryModel>> HandleAsync(AccountGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var accounts = store.Accounts
                .Where(a => query.ChargifyCustomerId == null || a.ChargifyCustomerId == query.ChargifyCustomerId)
                .Select(a => new AccountSummaryModel { Id = a.Id, ChargifyCustomerId = a.ChargifyCustomerId });
            return Task.FromResult(StoreHelpers.Page(accounts, query.PageParameters));
        }
    }

    public Task HandleAsync(AccountCommand<AccountUpdateMetricsRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var account = store.Accounts.FirstOrDefault(a => a.Id == command.Identifier?.Id)
                ?? throw new ObjectNotFoundException($"Salesforce account {command.Identifier?.Id} not found");
            account.Metrics = StoreHelpers.Copy<AccountUpdateMetricsRequest>(command.Request);
            return Task.CompletedTask;
        }
    }
}
