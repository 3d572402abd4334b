/*
 * One place a region covers: a required country and an optional province.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorRegionLocationModel
    {
        public string? Province { get; set; }

        [Required] public string Country { get; set; } = default!;
    }
}
