// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): customer payment calls; payments are kept in the NetSuiteStore.
using Bratalor.NetSuite2.Domain.Common.Models;
using Bratalor.NetSuite2.Domain.CustomerPayment.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.NetSuite2.Domain.CustomerPayment
{
    public interface ICustomerPaymentWebClient
    {
        Task<CustomerPaymentIdentifier> HandleAsync(CustomerPaymentCommand<CustomerPaymentCreateRequest> command, CancellationToken cancellationToken = default);
    }

    public class InMemoryCustomerPaymentWebClient : ICustomerPaymentWebClient
    {
        private readonly NetSuiteStore store;

        public InMemoryCustomerPaymentWebClient(NetSuiteStore store)
        {
            this.store = store;
        }

        // A payment of a customer of the store, applied to invoices of the store.
        public Task<CustomerPaymentIdentifier> HandleAsync(CustomerPaymentCommand<CustomerPaymentCreateRequest> command, CancellationToken cancellationToken = default)
        {
            lock (store.Lock)
            {
                var payment = StoreHelpers.Copy<CustomerPaymentModel>(command.Request.CustomerPayment);
                if (payment?.Customer?.Id == null || !store.Customers.ContainsKey(payment.Customer.Id))
                    throw new ObjectNotFoundException($"NetSuite customer {payment?.Customer?.Id} not found");
                foreach (var line in payment.Apply ?? new())
                    if (line.Doc?.Id == null || !store.Invoices.ContainsKey(line.Doc.Id))
                        throw new ObjectNotFoundException($"NetSuite invoice {line.Doc?.Id} not found");

                var id = store.NewId();
                store.CustomerPayments[id] = payment;
                return Task.FromResult(new CustomerPaymentIdentifier { Id = id });
            }
        }
    }

    public class CustomerPaymentIdentifier
    {
        public string Id { get; set; }
    }

    public class CustomerPaymentCommand<TRequest>
    {
        public CustomerPaymentCommand(CustomerPaymentIdentifier identifier, TRequest request)
        {
            Identifier = identifier;
            Request = request;
        }

        public CustomerPaymentIdentifier Identifier { get; set; }
        public TRequest Request { get; set; }
    }

    public class CustomerPaymentCreateRequest
    {
        public CustomerPaymentModel CustomerPayment { get; set; }
    }
}

namespace Bratalor.NetSuite2.Domain.CustomerPayment.Models
{
    public class CustomerPaymentModel
    {
        public NsResourceModel Customer { get; set; }
        public NsResourceModel Currency { get; set; }
        public DateTime? TranDate { get; set; }
        public double Payment { get; set; }
        public string Memo { get; set; }
        public string Custbody_chargify_payment_id { get; set; }
        public List<CustomerPaymentApplyElementModel> Apply { get; set; }
    }

    public class CustomerPaymentApplyElementModel
    {
        public NsResourceModel Doc { get; set; }
        public double Amount { get; set; }
        public bool Apply { get; set; }
    }
}
