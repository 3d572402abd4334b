// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): lists the products.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Compass.WebClient.Domain.Product.Queries;

public class ProductGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
}
