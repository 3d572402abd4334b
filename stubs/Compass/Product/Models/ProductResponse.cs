// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): a product.
namespace Bratalor.Compass.WebClient.Domain.Product.Models;

public class ProductResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
}
