using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models
{
    /// <summary>
    /// A section that distributor product descriptions can have (for example "Ingredients"), in display order.
    /// </summary>
    public class DistributorProductDescriptionSectionOptionModel : IAggregateModel
    {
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
