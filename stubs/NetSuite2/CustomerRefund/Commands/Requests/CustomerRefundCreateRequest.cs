// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the customer refund create request.
using Bratalor.NetSuite2.Domain.CustomerRefund.Models;

namespace Bratalor.NetSuite2.Domain.CustomerRefund.Commands.Requests;

public class CustomerRefundCreateRequest
{
    public CustomerRefundModel CustomerRefund { get; set; }
}
