// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the customer create and change requests.
using Bratalor.NetSuite2.Domain.Customer.Models;

namespace Bratalor.NetSuite2.Domain.Customer.Commands.Requests;

public class CustomerCreateRequest
{
    public CustomerModel Customer { get; set; }
}

public class CustomerChangeRequest
{
    public CustomerModel Customer { get; set; }
}
