// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): a reference to a NetSuite record by id.
namespace Bratalor.NetSuite2.Domain.Common.Models;

public class NsResourceModel
{
    public string Id { get; set; }
}
