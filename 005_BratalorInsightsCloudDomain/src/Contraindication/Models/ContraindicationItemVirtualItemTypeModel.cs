/*
 * Flags whether a virtual item is a collection or an item within one; both are required booleans.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Models
{
    public class ContraindicationItemVirtualItemTypeModel
    {
        [Required]
        public bool IsCollection { get; set; }

        [Required]
        public bool IsCollectionItem { get; set; }
    }
}
