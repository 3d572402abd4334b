// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): customer refund calls.
using Bratalor.NetSuite2.Domain.CustomerRefund.Commands;
using Bratalor.NetSuite2.Domain.CustomerRefund.Commands.Requests;

namespace Bratalor.NetSuite2.Domain.CustomerRefund;

public interface ICustomerRefundWebClient
{
    Task<CustomerRefundIdentifier> HandleAsync(CustomerRefundCommand<CustomerRefundCreateRequest> command, CancellationToken cancellationToken = default);
}
