/*
 * Describes one line of a registration's purchase: an id, a numeric ChargifyId, quantity, name,
 * price and total, all required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationItemModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public long ChargifyId { get; set; }

        [Required]
        public int Quantity { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public decimal Price { get; set; }

        [Required]
        public decimal Total { get; set; }

        /// <summary>
        /// The only optional member, so an item may carry no image.
        /// </summary>
        public ZettaVision.CloudCore.Domain.Models.ImageReferenceModel? HtmlImage { get; set; }
    }
}
