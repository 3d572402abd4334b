// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): refunds kept in the NetSuiteStore; each applied line draws on a credit memo.
using Bratalor.NetSuite2.Domain.CustomerRefund.Commands;
using Bratalor.NetSuite2.Domain.CustomerRefund.Commands.Requests;
using Bratalor.NetSuite2.Domain.CustomerRefund.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.NetSuite2.Domain.CustomerRefund;

public class InMemoryCustomerRefundWebClient : ICustomerRefundWebClient
{
    private readonly NetSuiteStore store;

    public InMemoryCustomerRefundWebClient(NetSuiteStore store)
    {
        this.store = store;
    }

    public Task<CustomerRefundIdentifier> HandleAsync(CustomerRefundCommand<CustomerRefundCreateRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var refund = StoreHelpers.Copy<CustomerRefundModel>(command.Request.CustomerRefund);
            if (refund.Customer?.Id == null || !store.Customers.ContainsKey(refund.Customer.Id))
                throw new ObjectNotFoundException($"NetSuite customer {refund.Customer?.Id} not found");

            foreach (var line in (refund.Apply ?? new()).Where(a => a.Apply))
            {
                if (line.Doc?.Id == null || !store.CreditMemos.ContainsKey(line.Doc.Id))
                    throw new ObjectNotFoundException($"NetSuite credit memo {line.Doc?.Id} not found");
                if (line.Amount > store.GetUnusedAmount(line.Doc.Id))
                    throw new InvalidOperationException($"NetSuite credit memo {line.Doc.Id} has less unused credit than {line.Amount}");
            }

            var id = store.NewId();
            store.CustomerRefunds[id] = refund;
            return Task.FromResult(new CustomerRefundIdentifier { Id = id });
        }
    }
}
