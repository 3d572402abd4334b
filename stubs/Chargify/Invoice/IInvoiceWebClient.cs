// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Invoice.Commands;
using Bratalor.Chargify.Domain.Invoice.Commands.Requests;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Invoice;

public interface IInvoiceWebClient
{
    Task<InvoiceModel> HandleAsync(InvoiceGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<InvoiceModel>> HandleAsync(InvoiceGetAllQuery query, CancellationToken cancellationToken = default);
    Task<InvoiceModel> HandleAsync(InvoiceCommand<InvoiceCreatePaymentRequest> command, CancellationToken cancellationToken = default);
}

public class InMemoryInvoiceWebClient : IInvoiceWebClient
{
    private readonly ChargifyStore store;

    public InMemoryInvoiceWebClient(ChargifyStore store) => this.store = store;

    public Task<InvoiceModel> HandleAsync(InvoiceGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Invoices, i => i.Uid == query.Uid, "Invoice " + query.Uid)));

    // The stand-in has only the creation date, so every date field filters and sorts on it.
    public Task<PagedResult<InvoiceModel>> HandleAsync(InvoiceGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(ChargifyStore.Sort(store.Invoices.Where(i =>
            (query.SubscriptionId == null || i.SubscriptionId == query.SubscriptionId)
            && (query.StartDate == null || i.CreatedAt >= query.StartDate) && (query.EndDate == null || i.CreatedAt <= query.EndDate)),
            i => i.CreatedAt, query.Sort), query.PageParameters)));

    // No payment is collected here: the invoice stays unpaid and the caller gets the refusal.
    public Task<InvoiceModel> HandleAsync(InvoiceCommand<InvoiceCreatePaymentRequest> command, CancellationToken cancellationToken = default)
    {
        var invoice = store.Read(() => store.Find(store.Invoices, i => i.Uid == command.Identifier.Id, "Invoice " + command.Identifier.Id));
        throw new InvalidOperationException($"Payment of {command.Request?.Payment?.Amount} on invoice {invoice.Uid} was not collected; the invoice stays {invoice.Status}.");
    }
}
