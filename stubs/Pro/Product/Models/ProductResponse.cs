// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a product.
namespace Bratalor.Pro.WebClient.Domain.Product.Models;

public class ProductResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
}
