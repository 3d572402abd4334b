/*
 * Identifies one cart by Id. The handler adds calculated properties to the cart it returns.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

public class ShoppingCartGetByIdQuery
{
    [Identifier("ShoppingCarts")]
    public string Id { get; set; }
}
