/*
 * Carries one collection id to add to a virtual item's CollectionIds, marked Required.
 */
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemAddCollectionIdRequest : IVirtualItemRequest
    {
        [Required]
        public string CollectionId { get; set; }
    }
}
