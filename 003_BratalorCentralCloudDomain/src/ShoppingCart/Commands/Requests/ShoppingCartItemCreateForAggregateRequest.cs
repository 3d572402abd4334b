/*
 * Carries full details for one cart item, from which ShoppingCartItemValueObject is built.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Models;

    public class ShoppingCartItemCreateForAggregateRequest
    {
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Required on a non-nullable number always passes, because the value is never null. A zero
        /// Quantity or negative Price therefore passes here and is rejected by the value object's
        /// setters.
        /// </summary>
        [Required]
        public long ChargifyId { get; set; }
        [Required]
        public int Quantity { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public decimal Price { get; set; }
        public ImageReferenceModel HtmlImage { get; set; }
    }
}
