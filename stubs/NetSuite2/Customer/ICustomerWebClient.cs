// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): customer calls.
using Bratalor.NetSuite2.Domain.Customer.Commands;
using Bratalor.NetSuite2.Domain.Customer.Commands.Requests;
using Bratalor.NetSuite2.Domain.Customer.Models;
using Bratalor.NetSuite2.Domain.Customer.Queries;

namespace Bratalor.NetSuite2.Domain.Customer;

public interface ICustomerWebClient
{
    Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<CustomerIdentifier> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(CustomerCommand<CustomerChangeRequest> command, CancellationToken cancellationToken = default);
}
