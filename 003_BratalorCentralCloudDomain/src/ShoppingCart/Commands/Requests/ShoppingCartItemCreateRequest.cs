/*
 * Carries one cart item given only by id and quantity, both marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartItemCreateRequest
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public int Quantity { get; set; }
    }
}
