/*
 * Wraps a by-id cart query for a variant of the lookup that returns details.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

public class ShoppingCartGetByIdWithDetailsQuery
{
    public ShoppingCartGetByIdQuery Query { get; set; }
}
