// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): customers kept in the NetSuiteStore.
using Bratalor.NetSuite2.Domain.Customer.Commands;
using Bratalor.NetSuite2.Domain.Customer.Commands.Requests;
using Bratalor.NetSuite2.Domain.Customer.Models;
using Bratalor.NetSuite2.Domain.Customer.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.NetSuite2.Domain.Customer;

public class InMemoryCustomerWebClient : ICustomerWebClient
{
    private readonly NetSuiteStore store;

    public InMemoryCustomerWebClient(NetSuiteStore store)
    {
        this.store = store;
    }

    public Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            if (query?.Id == null || !store.Customers.TryGetValue(query.Id, out var stored))
                throw new ObjectNotFoundException($"NetSuite customer {query?.Id} not found");

            var customer = StoreHelpers.Copy<CustomerModel>(stored);
            if (!query.ExpandSubResources)
            {
                // Without expansion the sublists come back as links only.
                customer.AddressBook = null;
                customer.CurrencyList = null;
            }

            return Task.FromResult(customer);
        }
    }

    public Task<CustomerIdentifier> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var customer = StoreHelpers.Copy<CustomerModel>(command.Request.Customer);
            customer.Id = store.NewId();
            NumberAddresses(customer);
            store.Customers[customer.Id] = customer;
            return Task.FromResult(new CustomerIdentifier(customer.Id));
        }
    }

    public Task HandleAsync(CustomerCommand<CustomerChangeRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var id = command.Identifier?.Id;
            if (id == null || !store.Customers.TryGetValue(id, out var customer))
                throw new ObjectNotFoundException($"NetSuite customer {id} not found");

            // Like a PATCH: the fields sent replace the stored ones, the fields left null stay.
            var changes = StoreHelpers.Copy<CustomerModel>(command.Request.Customer);
            foreach (var property in typeof(CustomerModel).GetProperties().Where(p => p.Name != nameof(CustomerModel.Id)))
            {
                var value = property.GetValue(changes);
                if (value != null)
                    property.SetValue(customer, value);
            }

            NumberAddresses(customer);
            return Task.CompletedTask;
        }
    }

    private void NumberAddresses(CustomerModel customer)
    {
        foreach (var address in customer.AddressBook ?? new List<CustomerAddressBookElementModel>())
            address.InternalId ??= store.NewId();
    }
}
