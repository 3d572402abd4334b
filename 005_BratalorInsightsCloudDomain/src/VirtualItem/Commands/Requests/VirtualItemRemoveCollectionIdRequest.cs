/*
 * Carries one collection id to remove. An id that is not in the item's list leaves the list's
 * contents as they were.
 */
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemRemoveCollectionIdRequest : IVirtualItemRequest
    {
        [Required]
        public string CollectionId { get; set; }
    }
}
