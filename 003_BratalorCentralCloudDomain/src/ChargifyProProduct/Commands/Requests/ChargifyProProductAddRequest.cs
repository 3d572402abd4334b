/*
 * Add request carrying only the required handle; the product id comes from the command's
 * identifier.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests
{
    public class ChargifyProProductAddRequest : IChargifyProProductRequest, IAggregateRequest
    {
        [Required]
        public string Handle { get; set; }
    }
}
