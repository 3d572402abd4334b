/*
 * Asks to replace the whole set of items linked to ItemId; a null or empty ItemIds removes every
 * existing link.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests
{
    public class VectorChangeVectorItemsRequest : IVectorRequest, IAggregateRequest
    {
        [Required]
        public string ItemId { get; set; }
        public IEnumerable<string> ItemIds { get; set; }
    }
}
