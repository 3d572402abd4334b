// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): creates invoices for customers of the NetSuiteStore and applies its credit memos to an invoice, each up to its unused credit.
using Bratalor.NetSuite2.Domain.Invoice.Commands;
using Bratalor.NetSuite2.Domain.Invoice.Commands.Requests;
using Bratalor.NetSuite2.Domain.Invoice.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.NetSuite2.Domain.Invoice;

public class InMemoryInvoiceWebClient : IInvoiceWebClient
{
    private readonly NetSuiteStore store;

    public InMemoryInvoiceWebClient(NetSuiteStore store)
    {
        this.store = store;
    }

    public Task<InvoiceApplyCreditResponseModel> HandleAsync(InvoiceCommand<InvoiceApplyCreditRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request;
        lock (store.Lock)
        {
            var response = new InvoiceApplyCreditResponseModel { InvoiceId = request.InvoiceId };
            foreach (var credit in request.CreditMemos ?? new())
            {
                if (credit.CreditMemoId == null || !store.CreditMemos.TryGetValue(credit.CreditMemoId, out var memo))
                    throw new ObjectNotFoundException($"NetSuite credit memo {credit.CreditMemoId} not found");
                if (request.CustomerId != null && memo.Entity?.Id != request.CustomerId)
                    throw new InvalidOperationException($"NetSuite credit memo {memo.Id} belongs to another customer");

                var amount = Math.Min(credit.Amount, store.GetUnusedAmount(memo.Id));
                if (amount > 0)
                    response.AppliedCreditMemos.Add(new InvoiceAppliedCreditMemoModel { CreditMemoId = memo.Id, Amount = amount });
            }

            store.InvoiceCredits.Add(response);
            return Task.FromResult(StoreHelpers.Copy<InvoiceApplyCreditResponseModel>(response));
        }
    }

    public Task<InvoiceIdentifier> HandleAsync(InvoiceCommand<InvoiceCreateRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var invoice = StoreHelpers.Copy<InvoiceRecordModel>(command.Request.Invoice);
            if (invoice?.Entity?.Id == null || !store.Customers.ContainsKey(invoice.Entity.Id))
                throw new ObjectNotFoundException($"NetSuite customer {invoice?.Entity?.Id} not found");
            if (invoice.Item == null || invoice.Item.Count == 0 || invoice.Item.Any(i => i.Item?.Id == null))
                throw new ArgumentException("A NetSuite invoice needs items, each with an item id");

            invoice.Id = store.NewId();
            store.Invoices[invoice.Id] = invoice;
            return Task.FromResult(new InvoiceIdentifier { Id = invoice.Id });
        }
    }
}
