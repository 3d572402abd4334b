/*
 * Previews a registration from items given by id and quantity, a required preview plan, an
 * optional promotion id and the demo flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreatePreviewRequest : IRegistrationRequest, IAggregateRequest
    {
        public string Currency { get; set; }
        public IEnumerable<RegistrationItemCreateRequest> Items { get; set; }

        [Required]
        public RegistrationCreatePreviewPlanRequest Plan { get; set; }
        public string PromotionId { get; set; }
        public bool IsDemo { get; set; }

        public RegistrationCreatePreviewRequest() : base()
        {
            // Sets IsDemo to false explicitly, which matches the bool default.
            IsDemo = false;
        }
    }
}
