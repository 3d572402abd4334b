/*
 * Carries a virtual item's IsCollection and IsCollectionItem flags into a vector item row.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Models
{
    using System.ComponentModel.DataAnnotations;

    public class VectorItemVirtualItemTypeModel
    {
        [Required]
        public bool IsCollection { get; set; }

        [Required]
        public bool IsCollectionItem { get; set; }
    }
}
