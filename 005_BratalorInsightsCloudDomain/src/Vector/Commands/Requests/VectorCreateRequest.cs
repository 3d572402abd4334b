using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Vector.Aggregate;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests
{
    /// <summary>
    /// Links Item1Id with Item2Id; the handler may swap the two so they are in ordinal order.
    /// </summary>
    public class VectorCreateRequest : IVectorRequest, IAggregateRequest
    {
        public VectorCreateRequest()
        {
            // Defaults to false so requests from outside are always checked.
            this.ItemValidationCompleted = false;
        }

        [Required]
        public string Item1Id { get; set; }

        [Required]
        public string Item2Id { get; set; }

        /// <summary>
        /// Used by internal processes to declare that the Item Ids have been validated.
        /// </summary>
        [Required]
        public bool ItemValidationCompleted { get; set; }
    }
}
