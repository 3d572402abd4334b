/*
 * Describes one withheld item for display: its id, kind, name and archived flag; VirtualItemType
 * is the only property not marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Models
{
    public class ContraindicationItemModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public ContraindicationItemTypeEnum Type { get; set; }

        public ContraindicationItemVirtualItemTypeModel VirtualItemType { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public bool Archived { get; set; }
    }


}
