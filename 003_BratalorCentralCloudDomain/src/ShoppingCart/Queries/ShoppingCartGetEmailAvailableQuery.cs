/*
 * Asks whether an email is free. The handler normalizes and validates Email before looking it up.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Strings;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

public class ShoppingCartGetEmailAvailableQuery
{
    [Required]
    public string Email { get; set; }
}
