// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.CreditNote.Models;
using Bratalor.Chargify.Domain.CreditNote.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.CreditNote;

public interface ICreditNoteWebClient
{
    Task<PagedResult<CreditNoteModel>> HandleAsync(CreditNoteGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryCreditNoteWebClient : ICreditNoteWebClient
{
    private readonly ChargifyStore store;

    public InMemoryCreditNoteWebClient(ChargifyStore store) => this.store = store;

    /// <summary>
    /// The include flags on the query are ignored here, while Chargify adds those sub-lists only
    /// when asked.
    /// </summary>
    public Task<PagedResult<CreditNoteModel>> HandleAsync(CreditNoteGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.CreditNotes.Where(n => query.SubscriptionId == 0 || n.SubscriptionId == query.SubscriptionId)
            .OrderBy(n => n.SequenceNumber), query.PageParameters)));
}
