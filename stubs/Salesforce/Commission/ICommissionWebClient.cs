// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): commission calls.
using Bratalor.Salesforce.Domain.Commission.Models;
using Bratalor.Salesforce.Domain.Commission.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Salesforce.Domain.Commission;

/// <summary>
/// The in-memory client keeps commissions created on or after the date, ordered oldest first; a
/// null referrer keeps all.
/// </summary>
public interface ICommissionWebClient
{
    Task<PagedResult<CommissionSummaryModel>> HandleAsync(CommissionGetAllSummariesQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryCommissionWebClient : ICommissionWebClient
{
    private readonly SalesforceStore store;

    public InMemoryCommissionWebClient(SalesforceStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<CommissionSummaryModel>> HandleAsync(CommissionGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var commissions = store.Commissions
                .Where(c => c.CreatedDate >= query.CreatedOnOrAfter && (query.ReferredById == null || c.ReferredById == query.ReferredById))
                .OrderBy(c => c.CreatedDate)
                .Select(c => StoreHelpers.Copy<CommissionSummaryModel>(c));
            return Task.FromResult(StoreHelpers.Page(commissions, query.PageParameters));
        }
    }
}
