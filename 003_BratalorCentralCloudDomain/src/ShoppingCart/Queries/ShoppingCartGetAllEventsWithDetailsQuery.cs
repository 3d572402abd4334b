/*
 * Wraps an events query whose resulting page the handler then enriches through the administrator
 * reader.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

public class ShoppingCartGetAllEventsWithDetailsQuery
{
    [Required]
    public ShoppingCartGetAllEventsQuery Query { get; set; }
}
