using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    /// <summary>
    /// The reduced distributor view used in summary lists.
    /// </summary>
    public class DistributorSummaryModel
    {
        [Required]
        public string Id { get; set; } = default!;
        [Required]
        public string Name { get; set; } = default!;

        /// <summary>
        /// True indicates that distributor is visible on website
        /// </summary>
        [Required]
        public bool Published { get; set; }
    }
}
