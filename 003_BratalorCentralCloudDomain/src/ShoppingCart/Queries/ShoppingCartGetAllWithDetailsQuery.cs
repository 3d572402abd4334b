/*
 * Wraps a cart listing query for a variant of the lookup that returns details.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

public class ShoppingCartGetAllWithDetailsQuery
{
    public ShoppingCartGetAllQuery Query { get; set; }
}
