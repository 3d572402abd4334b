/*
 * Holds the result of an email lookup: the email, whether it is available, and the ids of any
 * matching customer and user.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

public class ShoppingCartEmailAvailableModel
{
    [Required]
    public string Email { get; set; }

    [Required]
    public bool Available { get; set; }

    public string CustomerId { get; set; }

    public string UserId { get; set; }
}
