/*
 * Input for changing a balance product: the add request's fields plus Archived. Name is required,
 * and the change handler also rejects an empty name or one already used by another product.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests
{
    public class ChargifyBalanceProductChangeRequest : IChargifyBalanceProductRequest, IAggregateRequest
    {
        public ChargifyBalanceProductChangeRequest()
        {
            OnlyShowWithPromotion = false;
        }

        [Required]
        public string Name { get; set; }

        public bool Archived { get; set; }

        public bool Professional { get; set; }
                     
        public bool OnlyShowWithPromotion { get; set; }
    }
}
