// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): partners of the SalesforceStore.
using Bratalor.Salesforce.Domain.Account.Models;
using Bratalor.Salesforce.Domain.Partner.Commands;
using Bratalor.Salesforce.Domain.Partner.Commands.Requests;
using Bratalor.Salesforce.Domain.Partner.Models;
using Bratalor.Salesforce.Domain.Partner.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Salesforce.Domain.Partner;

public class InMemoryPartnerWebClient : IPartnerWebClient
{
    private readonly SalesforceStore store;

    public InMemoryPartnerWebClient(SalesforceStore store)
    {
        this.store = store;
    }

    public Task<PartnerModel> HandleAsync(PartnerGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Copy<PartnerModel>(Find(query.Id)));
    }

    public Task<PagedResult<PartnerSummaryModel>> HandleAsync(PartnerGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var partners = store.Partners
                .Where(p => query.AccountId == null || p.AccountId == query.AccountId)
                .Select(p => new PartnerSummaryModel { Id = p.Id });
            return Task.FromResult(StoreHelpers.Page(partners, query.PageParameters));
        }
    }

    // Partners whose account carries a Chargify customer id, in id order after AfterId. The continuation token is the
    // last id handed out, so partners flagged between pages shift no page.
    public Task<PagedResult<PartnerSummaryWithAccountSummaryModel>> HandleAsync(PartnerGetAllWithChargifyCustomerIdQuery query, CancellationToken cancellationToken = default)
    {
        var afterId = query.PageParameters?.ContinuationToken ?? query.AfterId;
        int take = query.PageParameters?.MaxItemCount ?? 100;
        lock (store.Lock)
        {
            var partners = from p in store.Partners
                           join a in store.Accounts on p.AccountId equals a.Id
                           where !string.IsNullOrEmpty(a.ChargifyCustomerId) && p.SyncedToChargify == query.SyncedToChargify
                               && (afterId == null || string.CompareOrdinal(p.Id, afterId) > 0)
                           select new PartnerSummaryWithAccountSummaryModel
                           {
                               Id = p.Id,
                               AccountSummary = new AccountSummaryModel { Id = a.Id, ChargifyCustomerId = a.ChargifyCustomerId },
                           };
            var all = partners.OrderBy(p => p.Id, StringComparer.Ordinal).ToList();
            var page = all.Take(take).ToList();
            return Task.FromResult(new PagedResult<PartnerSummaryWithAccountSummaryModel>
            {
                Items = page,
                Count = page.Count,
                ContinuationToken = all.Count > take ? page.Last().Id : null,
            });
        }
    }

    public Task HandleAsync(PartnerCommand<PartnerChangeSyncedToChargifyRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            Find(command.Identifier?.Id).SyncedToChargify = command.Request.SyncedToChargify;
        return Task.CompletedTask;
    }

    public Task HandleAsync(PartnerCommand<PartnerChangePaymentRequest> command, CancellationToken cancellationToken = default)
    {
        var r = command.Request;
        lock (store.Lock)
        {
            var p = Find(command.Identifier?.Id);
            (p.PaymentMethod, p.TaxIdNumber, p.PaymentEmail, p.AchBankName, p.AchAccountNumber, p.AchRoutingNumber) =
                (r.PaymentMethod, r.TaxIdNumber, r.PaymentEmail, r.AchBankName, r.AchAccountNumber, r.AchRoutingNumber);
        }
        return Task.CompletedTask;
    }

    private SalesforcePartner Find(string id) =>
        store.Partners.FirstOrDefault(p => p.Id == id) ?? throw new ObjectNotFoundException($"Salesforce partner {id} not found");
}
