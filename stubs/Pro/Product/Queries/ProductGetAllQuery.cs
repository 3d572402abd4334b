// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): lists the products.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Pro.WebClient.Domain.Product.Queries;

public class ProductGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
}
