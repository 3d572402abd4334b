// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Customer.Commands;
using Bratalor.Chargify.Domain.Customer.Commands.Requests;
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Customer.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Customer;

public interface ICustomerWebClient
{
    Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerGetByReferenceQuery query, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerGetByEmailQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerModel>> HandleAsync(CustomerGetAllQuery query, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default);
}

public class InMemoryCustomerWebClient : ICustomerWebClient
{
    private readonly ChargifyStore store;

    public InMemoryCustomerWebClient(ChargifyStore store) => this.store = store;

    public Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Customers, c => c.Id == query.Id, "Customer " + query.Id)));

    public Task<CustomerModel> HandleAsync(CustomerGetByReferenceQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Customers, c => c.Reference == query.Reference, "Customer with reference " + query.Reference)));

    public Task<CustomerModel> HandleAsync(CustomerGetByEmailQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Customers, c => string.Equals(c.Email, query.Email, StringComparison.OrdinalIgnoreCase), "Customer with email " + query.Email)));

    public Task<PagedResult<CustomerModel>> HandleAsync(CustomerGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            Func<CustomerModel, DateTime> date = query.DateField is DateFieldEnum.CreatedAt or null ? c => c.CreatedAt : c => c.UpdatedAt;
            var text = query.SearchText;
            var items = store.Customers.Where(c => (query.StartDateTime == null || date(c) >= query.StartDateTime)
                && (query.EndDateTime == null || date(c) <= query.EndDateTime)
                && (string.IsNullOrEmpty(text) || new[] { c.FirstName, c.LastName, c.Email, c.Organization, c.Reference }
                    .Any(v => v?.Contains(text, StringComparison.OrdinalIgnoreCase) == true)));
            return ChargifyStore.Page(ChargifyStore.Sort(items, c => date(c), query.Sort), query.PageParameters);
        }));

    public Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var c = store.Find(store.Customers, x => x.Id == command.Identifier.Id, "Customer " + command.Identifier.Id);
            var r = command.Request;
            (c.Reference, c.FirstName, c.LastName, c.Email, c.CcEmails, c.Phone, c.Organization) = (r.Reference, r.FirstName, r.LastName, r.Email, r.CcEmails, r.Phone, r.Organization);
            (c.Address, c.Address2, c.City, c.State, c.Zip, c.Country) = (r.Address, r.Address2, r.City, r.State, r.Zip, r.Country);
            (c.Locale, c.VatNumber, c.TaxExempt, c.UpdatedAt) = (r.Locale, r.VatNumber, r.TaxExempt, ChargifyStore.Now);
            return c;
        }));

    /// <summary>
    /// Unlike Chargify, which requires a first name, last name and email and rejects a reference
    /// already in use, this stub checks nothing and adds the customer.
    /// </summary>
    public Task<CustomerModel> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var r = command.Request;
            var c = new CustomerModel { Id = store.NewId(), CreatedAt = ChargifyStore.Now, UpdatedAt = ChargifyStore.Now };
            (c.Reference, c.FirstName, c.LastName, c.Email, c.CcEmails, c.Phone, c.Organization) = (r.Reference, r.FirstName, r.LastName, r.Email, r.CcEmails, r.Phone, r.Organization);
            (c.Address, c.Address2, c.City, c.State, c.Zip, c.Country, c.Locale, c.VatNumber, c.TaxExempt) = (r.Address, r.Address2, r.City, r.State, r.Zip, r.Country, r.Locale, r.VatNumber, r.TaxExempt);
            store.Customers.Add(c);
            return c;
        }));
}
