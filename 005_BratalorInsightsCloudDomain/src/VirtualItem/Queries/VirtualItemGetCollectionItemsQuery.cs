/*
 * Holds the same three fields as the full variant: a collection Id, an optional special-collection
 * value and a language for the item lookup.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetCollectionItemsQuery
    {
        public string Id { get; set; }
        public VirtualItemSpecialCollectionEnum? SpecialCollection { get; set; }
        public string Language { get; set; }
    }
}
