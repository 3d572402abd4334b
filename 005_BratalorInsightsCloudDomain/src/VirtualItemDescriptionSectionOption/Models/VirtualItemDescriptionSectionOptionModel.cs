/*
 * Read model returned by the query and command handlers for one option. Name may be replaced by a
 * translation on query, and ETag is the only property without Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models
{
    public class VirtualItemDescriptionSectionOptionModel : IAggregateModel
    {
        public VirtualItemDescriptionSectionOptionModel()
        {
        }

        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public int Order { get; set; }
        [Required]
        public bool Archived { get; set; }
    }
}
