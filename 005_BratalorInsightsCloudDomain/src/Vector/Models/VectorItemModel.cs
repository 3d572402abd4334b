/*
 * One row of a vector item listing: the other end's id, plus the name, type and archived flag
 * copied from that item's own record. VirtualItemType is filled only for virtual items.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Models
{
    using System.ComponentModel.DataAnnotations;

    public class VectorItemModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public VectorItemTypeEnum Type { get; set; }

        public VectorItemVirtualItemTypeModel VirtualItemType { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
