// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): reads one customer.
namespace Bratalor.NetSuite2.Domain.Customer.Queries;

public class CustomerGetByIdQuery
{
    public string Id { get; set; }
    public bool ExpandSubResources { get; set; }
}
