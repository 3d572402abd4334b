/*
 * Previews a registration aggregate from a currency, priced items, a required plan, promotion
 * details and the demo flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreatePreviewForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        public string Currency { get; set; }
        public IEnumerable<RegistrationItemCreateForAggregateRequest> Items { get; set; }

        [Required]
        public RegistrationCreatePlanForAggregateRequest Plan { get; set; }
        public PromotionWithDetailsModel Promotion { get; set; }
        /// <summary>
        /// No constructor sets IsDemo here, so it takes the bool default of false.
        /// </summary>
        public bool IsDemo { get; set; }
    }
}
