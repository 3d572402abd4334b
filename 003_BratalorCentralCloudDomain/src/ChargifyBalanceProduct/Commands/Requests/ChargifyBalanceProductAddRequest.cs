/*
 * Input for creating a balance product: a required Name plus the Professional and
 * OnlyShowWithPromotion flags. Both flags are false unless set, since bool defaults to false and
 * the constructor sets the latter.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests
{
    public class ChargifyBalanceProductAddRequest : IChargifyBalanceProductRequest, IAggregateRequest
    {
        public ChargifyBalanceProductAddRequest()
        {
            OnlyShowWithPromotion = false;
        }

        [Required]
        public string Name { get; set; }

        public bool Professional { get; set; }
                     
        public bool OnlyShowWithPromotion { get; set; }
    }
}
