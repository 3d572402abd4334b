// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): lists the product add-ons.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Pro.WebClient.Domain.ProductAddon.Queries;

public class ProductAddonGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
}
