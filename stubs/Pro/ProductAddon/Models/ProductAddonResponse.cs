// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a product add-on.
namespace Bratalor.Pro.WebClient.Domain.ProductAddon.Models;

public class ProductAddonResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
}
