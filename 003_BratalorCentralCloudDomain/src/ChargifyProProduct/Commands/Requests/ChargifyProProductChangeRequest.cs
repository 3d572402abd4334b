/*
 * Change request carrying the required new handle and the archived flag, both of which Apply
 * copies onto the aggregate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests
{
    public class ChargifyProProductChangeRequest : IChargifyProProductRequest, IAggregateRequest
    {
        [Required]
        public string Handle { get; set; }

        public bool Archived { get; set; }
    }
}
