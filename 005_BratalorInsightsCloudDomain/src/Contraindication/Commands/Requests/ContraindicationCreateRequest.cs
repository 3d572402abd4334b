/*
 * Input for creating one contraindication from a question id, a result and a withheld item id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests
{
    public class ContraindicationCreateRequest: IContraindicationRequest
    {
        public ContraindicationCreateRequest()
        {
            // Defaults to false, so the handler looks the item up unless a caller such as the bulk
            // change path has already validated it.
            ItemValidationCompleted = false;
        }

        [Required]
        public string QuestionId { get; set; }

        [Required]
        public string Result { get; set; }

        [Required]
        public string WithheldItemId { get; set; }

        [Required]
        public bool ItemValidationCompleted { get; set; }
    }
}
