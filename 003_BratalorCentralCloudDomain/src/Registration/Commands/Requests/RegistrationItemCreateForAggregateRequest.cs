/*
 * Describes a priced item inside aggregate requests. The id, Chargify id, quantity, name and price
 * are all marked required, and the HTML image is optional.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationItemCreateForAggregateRequest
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
        public ImageReferenceModel HtmlImage { get; set; }
    }
}
