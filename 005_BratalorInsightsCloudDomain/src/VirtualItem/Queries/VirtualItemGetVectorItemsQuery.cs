/*
 * Holds one virtual item Id, marked with the VirtualItems identifier, for a vector-item lookup.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetVectorItemsQuery
    {
        [Identifier("VirtualItems")]
        public string Id { get; set; }
    }
}
